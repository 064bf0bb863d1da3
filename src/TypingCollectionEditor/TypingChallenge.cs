/*
 * A pair of texts read from a collection's typingChallenges JSON array.
 */
namespace TypingCollectionEditor
{
    public class TypingChallenge
    {
        public string displayText;
        public string referenceText;
    }
}
