/*
 * Property form of a context name with an IsCompatible flag.
 */
namespace TypingCollectionEditor
{
    public class TypingContextModelInterface
    {
        public string Name { get; set; }
        public bool IsCompatible { get; set; }
    }
}
