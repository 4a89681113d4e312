namespace crosstown
{
    /// <summary>
    /// The story: one chapter before each level, then the credits, read from Content/story.xml.
    /// </summary>
    public class storydata_class
    {
        public class level
        {
            public class page
            {
                public string headline = "";
                public string text = "";
                public string highlight = "";
            }

            public page[] pages;
        }

        public level[] chapters;
    }
}
