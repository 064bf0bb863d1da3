/*
 * Property form of TypingChallenge's two texts, plus an integer Index.
 */
namespace TypingCollectionEditor
{
    public class TypingChallengeInterface
    {
        public int Index { get; set; }
        public string DisplayText { get; set; }
        public string ReferenceText { get; set; }
    }
}
