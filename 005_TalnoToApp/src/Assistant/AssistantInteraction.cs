namespace TalnoTo.App.Assistant
{
    /// <summary>One way of working with the assistant: where it is found, what it does and an
    /// example of its use.</summary>
    public sealed class AssistantInteraction
    {
        public string Id { get; set; }
        public string Where { get; set; }
        public string Name { get; set; }
        public string What { get; set; }
        public string Example { get; set; }
    }
}
