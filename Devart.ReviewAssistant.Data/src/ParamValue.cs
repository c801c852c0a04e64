/*
 * Immutable pair of a parameter name and its value, which ExecuteNonQuery assigns to the command
 * parameter of that name.
 */
namespace Devart.ReviewAssistant.Data
{
    public class ParamValue
    {
        public readonly string Name;
        public readonly object Value;

        public ParamValue(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
