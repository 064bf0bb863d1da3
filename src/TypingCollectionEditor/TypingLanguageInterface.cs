/*
 * Property form of a language's id and name, plus IsCompatible.
 */
namespace TypingCollectionEditor
{
    public class TypingLanguageInterface
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsCompatible { get; set; }
    }
}
