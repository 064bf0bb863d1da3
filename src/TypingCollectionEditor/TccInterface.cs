/*
 * Holds a display name alongside a full file path.
 */
namespace TypingCollectionEditor
{
    public class TccInterface
    {
        public string Name { get; set; }
        public string fullPath;
    }
}
