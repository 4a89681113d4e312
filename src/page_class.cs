/*
 * Copies the text, headline and highlight strings of one storydata_class.level.page into a
 * page_class at construction, keeping no reference to the source page object.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace crosstown
{
    public class page_class
    {
        public string text;
        public string headline;
        public string highlight;

        public page_class(storydata_class.level.page p)
        {
            text = p.text;
            headline = p.headline;
            highlight = p.highlight;
        }
    }

}
