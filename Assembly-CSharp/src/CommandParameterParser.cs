/*
 * Splits the raw words into options and positional arguments, then checks each defined parameter
 * and stores its raw text in CommandParameters under its id. DefineArg and DefineOption must run
 * before Parse, and defining the same index or id again replaces the earlier definition.
 * Conversion during Parse only checks the text, so ValueAs converts it again later.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Turns a console command's raw words into parameters. Arguments are taken by position; an option
/// is written "-id value" anywhere on the line.
/// </summary>
public class CommandParameterParser
{
    private class Definition
    {
        public string Id;
        public Type Type;
        public bool Mandatory;
    }

    /// <summary>
    /// Sorted by index, so arguments are checked in position order.
    /// </summary>
    private readonly SortedDictionary<int, Definition> m_args = new SortedDictionary<int, Definition>();
    private readonly Dictionary<string, Definition> m_options = new Dictionary<string, Definition>(StringComparer.OrdinalIgnoreCase);

    public void DefineArg(int index, string id, Type type, bool mandatory)
    {
        m_args[index] = new Definition { Id = id, Type = type, Mandatory = mandatory };
    }

    public void DefineOption(string id, Type type, bool mandatory)
    {
        m_options[id] = new Definition { Id = id, Type = type, Mandatory = mandatory };
    }

    /// <summary>
    /// False when a value does not convert to its defined type, an option has no value or there are
    /// more arguments than defined; throws MissingParameterException when a mandatory one is absent.
    /// </summary>
    public bool Parse(List<string> raw, out CommandParameters parameters)
    {
        parameters = new CommandParameters();
        List<string> args = new List<string>();
        Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        for (int i = 0; i < raw.Count; i++)
        {
            // A word counts as an option only when its name after the dash is defined, so "-5"
            // stays an argument unless an option named 5 exists, and a lone "-" is always an
            // argument.
            if (raw[i].Length > 1 && raw[i][0] == '-' && m_options.ContainsKey(raw[i].Substring(1)))
            {
                if (i + 1 >= raw.Count)
                {
                    return false;
                }
                // The next word is taken as the value even if it starts with a dash, and a
                // repeated option keeps its last value.
                options[raw[i].Substring(1)] = raw[++i];
            }
            else
            {
                args.Add(raw[i]);
            }
        }

        if (args.Count > m_args.Count)
        {
            return false;
        }

        foreach (KeyValuePair<int, Definition> arg in m_args)
        {
            // An index past the words given counts as absent. For example, index 2 with two words
            // gets null.
            string value = arg.Key < args.Count ? args[arg.Key] : null;
            if (!TryAdd(parameters, arg.Value, value))
            {
                return false;
            }
        }

        foreach (Definition option in m_options.Values)
        {
            string value;
            options.TryGetValue(option.Id, out value);
            if (!TryAdd(parameters, option, value))
            {
                return false;
            }
        }

        return true;
    }

    private static bool TryAdd(CommandParameters parameters, Definition definition, string value)
    {
        if (value == null)
        {
            if (definition.Mandatory)
            {
                throw new MissingParameterException();
            }
            // An absent optional parameter is simply left out of the result.
            return true;
        }

        try
        {
            // The result is discarded, because the parameter keeps its raw string.
            CommandParameter.Convert(value, definition.Type);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        {
            return false;
        }

        parameters[definition.Id] = new CommandParameter(value);
        return true;
    }
}
