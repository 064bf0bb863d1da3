/*
 * A language read from JSON, with its id and name.
 */
namespace TypingCollectionEditor
{
    public class TypingLanguage
    {
        public string id;
        public string name;
    }
}
