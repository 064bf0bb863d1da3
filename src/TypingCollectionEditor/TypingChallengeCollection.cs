namespace TypingCollectionEditor
{
    /// <summary>
    /// compatibleLanguages holds language ids and contextKeys context names. Arrays missing from
    /// the file stay null.
    /// </summary>
    public class TypingChallengeCollection
    {
        public string name;
        public string[] compatibleLanguages;
        public string[] contextKeys;
        public TypingChallenge[] typingChallenges;
    }
}
