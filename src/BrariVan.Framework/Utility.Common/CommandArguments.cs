using System;
using System.Collections.Generic;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Program arguments looked up by name: <c>name=value</c> gives its value, <c>-switch</c> gives an empty
    /// string, and an absent argument gives null.
    /// </summary>
    public class CommandArgumentsDictionary
    {
        private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string name]
        {
            get
            {
                string value;
                return _arguments.TryGetValue(name, out value) ? value : null;
            }
            set { _arguments[name] = value; }
        }
    }

    /// <summary>
    /// Parses program arguments.
    /// </summary>
    public static class CommandArguments
    {
        public static CommandArgumentsDictionary Parse(string[] args)
        {
            CommandArgumentsDictionary result = new CommandArgumentsDictionary();

            foreach (string argument in args ?? new string[0])
            {
                int separator = argument.IndexOf('=');
                if (separator > 0)
                {
                    result[argument.Substring(0, separator)] = argument.Substring(separator + 1);
                }
                else if (argument.Length > 0)
                {
                    result[argument] = String.Empty;
                }
            }

            return result;
        }
    }
}
