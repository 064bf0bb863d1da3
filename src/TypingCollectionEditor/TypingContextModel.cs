/*
 * One context read from a JSON file; only its name is kept.
 */
namespace TypingCollectionEditor
{
    public class TypingContextModel
    {
        public string name;
    }
}
