namespace TypingCollectionEditor
{
    public class ModInterface
    {
        public string Name { get; set; }
        /// <summary>
        /// Full path of the mod's logo.png, or empty when it has none.
        /// </summary>
        public string Logo { get; set; }
        public string path;
    }
}
