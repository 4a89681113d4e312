using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace crosstown
{
    /// <summary>
    /// Shows the chapter of the current level a page at a time; the credits are the chapter after
    /// the last level.
    /// </summary>
    public class textscreen_class : constants_class
    {
        maingame_class parent;
        storydata_class story;

        int cur_page;
        // None between chapters: the next update opens the current level's chapter, the one
        // before level n being chapter n - 1.
        page_class page;

        public textscreen_class(maingame_class p)
        {
            parent = p;
        }

        public void load_assets(ContentManager Content)
        {
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(Content.RootDirectory, "story.xml")))
                story = (storydata_class)new XmlSerializer(typeof(storydata_class)).Deserialize(stream);
        }

        bool skippable()
        {
            return parent.parent.mode == mode_enum.normal && parent.level_skippable[parent.level];
        }

        /// <summary>
        /// The page is a copy, so its text can be wrapped at MAX_TEXTLINE_WIDTH characters.
        /// </summary>
        void open_page()
        {
            page = new page_class(story.chapters[parent.level - 1].pages[cur_page]);
            string text = "", line = "";
            foreach (string word in page.text.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > MAX_TEXTLINE_WIDTH)
                {
                    text += line + "\n";
                    line = word;
                }
                else
                    line = line.Length > 0 ? line + " " + word : word;
            }
            page.text = text + line;
        }

        public void update()
        {
            // Winning the last level ends the story with the ending video, then the credits.
            if (parent.level == NUM_CHAPTERS && parent.parent.mode == mode_enum.normal)
            {
                parent.parent.play_ending();
                parent.parent.mode = mode_enum.ending;
                return;
            }

            if (page == null)
            {
                cur_page = 0;
                open_page();
            }

            // A press counts once, when it starts: advance_pressed holds it until it is let go.
            // The keyboard is the first player's.
            bool advance = false, skip = false;
            for (int n = 0; n < MAX_PLAYERS; n++)
            {
                GamePadState pad = GamePad.GetState((PlayerIndex)n);
                bool a = pad.Buttons.A == ButtonState.Pressed || (Keyboard.GetState().IsKeyDown(Keys.Z) && n == 0);
                bool y = pad.Buttons.Y == ButtonState.Pressed || (Keyboard.GetState().IsKeyDown(Keys.S) && n == 0);
                if (!parent.advance_pressed[n])
                {
                    advance |= a;
                    skip |= y;
                }
                parent.advance_pressed[n] = a || y;
            }

            if (skip && skippable())
            {
                page = null;
                parent.next_level();
            }
            else if (advance)
            {
                cur_page++;
                if (cur_page < story.chapters[parent.level - 1].pages.Length)
                    open_page();
                else
                {
                    page = null;
                    parent.textmode = false;
                    if (parent.parent.mode == mode_enum.credits)
                    {
                        parent.storage.save();
                        parent.return_to_title();
                    }
                }
            }
        }

        /// <summary>
        /// Draws into the sprite batch that maingame has begun on its screen.
        /// </summary>
        public void draw()
        {
            if (page == null)
                return;

            SpriteBatch spriteBatch = parent.parent.spriteBatch;
            SpriteFont font = parent.font;

            spriteBatch.DrawString(font, page.headline,
                new Vector2((parent.screen.Width - font.MeasureString(page.headline).X) / 2, 3 * BLOCKSIZE), sprite_color(2));
            spriteBatch.DrawString(font, page.text,
                new Vector2((parent.screen.Width - MAX_TEXTLINE_WIDTH * BLOCKSIZE) / 2, 7 * BLOCKSIZE), Color.White);
            spriteBatch.DrawString(font, page.highlight,
                new Vector2((parent.screen.Width - font.MeasureString(page.highlight).X) / 2, 19 * BLOCKSIZE), sprite_color(3));

            // The A button turns the page; the Y button, beside it, skips a level once cleared
            // without a death.
            Vector2 button = new Vector2(parent.screen.Width - 3 * BLOCKSIZE, parent.screen.Height - 2 * BLOCKSIZE);
            spriteBatch.Draw(parent.AY_buttons_tex, button, new Rectangle(0, 0, BLOCKSIZE, BLOCKSIZE), Color.White);
            if (skippable())
                spriteBatch.Draw(parent.AY_buttons_tex, button - new Vector2(2 * BLOCKSIZE, 0),
                    new Rectangle(BLOCKSIZE, 0, BLOCKSIZE, BLOCKSIZE), Color.White);
        }
    }
}
