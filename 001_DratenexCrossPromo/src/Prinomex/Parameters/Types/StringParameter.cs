namespace Prinomex.Parameters.Types
{
    /// <summary>
    /// A named string value sent with an analytics event.
    /// </summary>
    public class StringParameter
    {
        public string Name { get; }

        public string Value { get; }

        public StringParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
