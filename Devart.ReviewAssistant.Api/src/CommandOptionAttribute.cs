/*
 * Marks a property as a command option with a label and an optional second label, both fixed at
 * construction and read back through getters.
 */
using global::System;
using global::System.ComponentModel;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class CommandOptionAttribute : Attribute
{
    private readonly string label;
    private readonly string secondLabel;

    /// <summary>
    /// Chains to the two-label constructor, so the second label stays null.
    /// </summary>
    public CommandOptionAttribute(string label)
      : this(label, null)
    {
    }

    public CommandOptionAttribute(string label, string secondLabel)
    {
        this.label = label;
        this.secondLabel = secondLabel;
    }

    public string GetLabel()
    {
        return label;
    }

    public string GetSecondLabel()
    {
        return secondLabel;
    }
}
