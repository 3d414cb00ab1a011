/*
 * Implements an in-game debug console: commands are registered under lowercase names, typed text
 * is collected each frame from the keyboard, and Enter parses the input into a command name plus
 * arguments and runs the command. Update drives everything. It handles the show/hide toggle,
 * recomputes autocomplete matches from the current input, handles Tab completion and Up/Down
 * history recall, feeds filtered keystrokes into ProcessInputText, and redraws both panels. The
 * command table, history list and output log are shared state that Update, ProcessCommandString
 * and the built-in HelpCommand all read or append to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public sealed class DebugConsole : MonoBehaviour
{
	public bool m_visible = true;

	public GameObject ConsoleUIRoot;

	public DebugConsoleInputPanel InputPanel;

	public DebugConsoleOutputPanel OutputPanel;

	public DebugConsoleOutputPanel AutoCompletePanel;

	public KeyMappings ActionKeys;

	private List<string> m_autocompleteOptions = new List<string>();

	/// <summary>
	/// Holds the registered key that prefixes the current input, or empty when none does; Update
	/// refreshes it every visible frame.
	/// </summary>
	private string m_legitimateCommand = string.Empty;

	/// <summary>
	/// Newest entry is at index 0, because submitted lines are inserted at the front.
	/// </summary>
	private List<string> m_commandStringHistory = new List<string>();

	private BidirectionalListEnumerator<string> m_commandHistoryEnumerator;

	/// <summary>
	/// Keys are stored lowercased by AddCommand, so lookups must lowercase too.
	/// </summary>
	private Dictionary<string, ConsoleCommand> m_commandLUT = new Dictionary<string, ConsoleCommand>();

	private List<string> m_outputLog = new List<string>();

	private Engine.Input.IInputContext _input;

	public bool Visible
	{
		get
		{
			return this.m_visible;
		}
		set
		{
			this.m_visible = value;
			if (this.ConsoleUIRoot != null)
			{
				this.ConsoleUIRoot.SetActive(this.Visible);
			}
			// Unlike ConsoleUIRoot, InputPanel is not null-checked here, so it must be assigned.
			this.InputPanel.gameObject.SetActive(value);
		}
	}

	public DebugConsole()
	{
		// Help is registered at construction, so "help" is always a key before any other command
		// is added.
		this.AddCommand("Help", new DebugConsole.HelpCommand(this));
	}

	private void Start()
	{
		this._input = base.GetComponent<UserInputInterface>().Context<DebugConsoleInputContext>();
		this.m_commandHistoryEnumerator = new BidirectionalListEnumerator<string>(this.m_commandStringHistory, false);
		// Starts the console in whatever state the UI root had in the scene, then runs one Update
		// so the panels are drawn immediately.
		this.Visible = this.ConsoleUIRoot.activeInHierarchy;
		this.Update();
	}

	public void AddCommand(string commandID, ConsoleCommand commandToAdd)
	{
		if (commandID == string.Empty)
		{
			throw new UnityException("Failed to add command.  Missing unique command identifier.");
		}
		// Names are compared lowercased, so "Help" and "HELP" count as duplicates.
		if (this.m_commandLUT.ContainsKey(commandID.ToLower()))
		{
			throw new UnityException("Duplicate command \"" + commandID + "\" exists.");
		}
		this.m_commandLUT.Add(commandID.ToLower(), commandToAdd);
	}

	public IEnumerator<string> AllCommandNames()
	{
		return this.m_commandLUT.Keys.GetEnumerator();
	}

	private void Update()
	{
		this._input = base.GetComponent<UserInputInterface>().Context<DebugConsoleInputContext>();
		// The toggle is read from user 0's global context rather than the console's own, so it
		// works while the console is hidden.
		if (this.IsAnyKeyPressed(Game.User[0].Input.Context<GlobalInputContext>(), this.ActionKeys.ActivateToggle))
		{
			this.Visible = !this.Visible;
		}
		if (this.Visible)
		{
			this.m_autocompleteOptions.Clear();
			// A prefix match on a registered name suppresses the substring search, so at most one
			// of m_legitimateCommand or m_autocompleteOptions is filled.
			if (!this.ParseCommandName(this.InputPanel.Text, out this.m_legitimateCommand))
			{
				this.FindCommandsMatchingName(this.InputPanel.Text, ref this.m_autocompleteOptions);
			}
			bool showAutocomplete = this.InputPanel.Text != string.Empty && (!string.IsNullOrEmpty(this.m_legitimateCommand) || this.m_autocompleteOptions.Count != 0);
			this.AutoCompletePanel.gameObject.SetActive(showAutocomplete);
			this.OutputPanel.Opacity = showAutocomplete ? 0.1f : 1f;
			if (showAutocomplete && this.IsAnyKeyPressed(this._input, this.ActionKeys.AutocompleteKeys) && this.m_autocompleteOptions.Count != 0)
			{
				// Options are sorted, so Tab picks the alphabetically last match. For example,
				// "he" matching "help" and "hello" yields "help".
				this.InputPanel.Text = this.m_autocompleteOptions[this.m_autocompleteOptions.Count - 1];
				this.m_autocompleteOptions.Clear();
			}
			if (this.IsAnyKeyPressed(this._input, this.ActionKeys.ScrollUpKeys))
			{
				if (this.m_commandHistoryEnumerator.MoveNext())
				{
					this.InputPanel.Text = this.m_commandHistoryEnumerator.Current;
				}
			}
			else if (this.IsAnyKeyPressed(this._input, this.ActionKeys.ScrollDownKeys) && this.m_commandHistoryEnumerator.MovePrev())
			{
				this.InputPanel.Text = this.m_commandHistoryEnumerator.Current;
			}
			string inputString = Game.User[0].Input.Device<Engine.Input.Devices.IKeyboard>().inputString;
			if (inputString != string.Empty)
			{
				// Characters produced by the console's own action keys, such as the backquote
				// toggle, are removed so they never land in the input text.
				foreach (KeyCode c in this.ActionKeys.AllKeys)
				{
					string text = KeyCodeToUnicodeConverter.Convert(c);
					if (text != string.Empty && inputString.Contains(text))
					{
						inputString = inputString.Replace(text, string.Empty);
					}
				}
				this.ProcessInputText(inputString);
			}
			if (showAutocomplete)
			{
				this.PopulateAutocompletePanel();
			}
			this.WriteLogToOutputPanel();
		}
	}

	private bool FindCommandsMatchingName(string name, ref List<string> commands)
	{
		if (commands == null)
		{
			throw new NullReferenceException("commands should not be null");
		}
		// Matches by substring anywhere in the key rather than by prefix, and sorts the results
		// alphabetically.
		IEnumerable<string> source = from entry in this.m_commandLUT
		where entry.Key.Contains(name.ToLower())
		orderby entry.Key
		select entry.Key;
		foreach (string item in source)
		{
			commands.Add(item);
		}
		// Reports whether the list is non-empty overall, which includes any entries the caller had
		// already put in it.
		return commands.Count != 0;
	}

	private void PopulateAutocompletePanel()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (!string.IsNullOrEmpty(this.m_legitimateCommand))
		{
			stringBuilder.Append(this.m_legitimateCommand);
		}
		else if (this.m_autocompleteOptions.Count != 0)
		{
			for (int i = 0; i < this.m_autocompleteOptions.Count - 1; i++)
			{
				stringBuilder.Append(this.m_autocompleteOptions[i]);
				stringBuilder.AppendLine();
			}
			if (this.m_autocompleteOptions.Count > 0)
			{
				stringBuilder.Append(this.m_autocompleteOptions[this.m_autocompleteOptions.Count - 1]);
			}
		}
		this.AutoCompletePanel.Text = stringBuilder.ToString();
	}

	private void WriteLogToOutputPanel()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		// Joins entries with newlines and leaves no trailing newline after the last one. Because
		// OutputMessage prefixes each entry with "\n", entries appear separated by blank lines.
		while (i < this.m_outputLog.Count - 1)
		{
			stringBuilder.Append(this.m_outputLog[i]);
			stringBuilder.AppendLine();
			i++;
		}
		if (this.m_outputLog.Count != 0)
		{
			stringBuilder.Append(this.m_outputLog[i]);
		}
		this.OutputPanel.Text = stringBuilder.ToString();
	}

	private bool ParseCommandName(string text, out string commandName)
	{
		IEnumerator<string> enumerator = this.AllCommandNames();
		while (enumerator.MoveNext())
		{
			// Returns the first key, in dictionary enumeration order, that prefixes the trimmed
			// input. Since that order is unspecified, which key wins when one name prefixes
			// another is not fixed.
			if (text.TrimStart().ToLower().StartsWith(enumerator.Current.ToLower()))
			{
				commandName = enumerator.Current;
				return true;
			}
		}
		commandName = string.Empty;
		return false;
	}

	private void ProcessInputText(string inputString)
	{
		if (inputString.EndsWith("\b"))
		{
			// Backspace removes only one character, even if other characters arrived in the same
			// frame.
			this.InputPanel.TrimEnd(1);
		}
		else if (inputString.EndsWith("\r") || inputString.EndsWith("\n"))
		{
			// Enter on an empty input does nothing and leaves the history untouched.
			if (this.InputPanel.Text.Length == 0)
			{
				return;
			}
			string text = this.InputPanel.Text;
			// The command string is lowercased before parsing, so arguments reach the command in
			// lowercase too.
			this.ProcessCommandString(text.ToLower());
			// Consecutive duplicate submissions are stored only once.
			if (this.m_commandStringHistory.Count == 0 || this.m_commandStringHistory[0] != text)
			{
				this.m_commandStringHistory.Insert(0, text);
			}
			this.m_commandHistoryEnumerator.Reset();
			this.InputPanel.Clear();
		}
		else
		{
			this.InputPanel.Append(inputString);
		}
	}

	private bool FindCommandByName(string commandName, out ConsoleCommand out_command)
	{
		return this.m_commandLUT.TryGetValue(commandName.ToLower(), out out_command);
	}

	private void ProcessCommandString(string commandString)
	{
		string commandName;
		if (this.ParseCommandName(commandString, out commandName))
		{
			// The name is removed at its first occurrence, which is after any leading whitespace
			// because ParseCommandName matched the trimmed text.
			int startIndex = commandString.IndexOf(commandName);
			commandString = commandString.Remove(startIndex, commandName.Length).TrimStart();
			// An odd number of double quotes means an unclosed quoted argument, so the input is
			// rejected before splitting.
			if (Regex.Matches(commandString, "\"").Count % 2 != 0)
			{
				this.OutputMessage("Badly formatted command.");
				return;
			}
			// Regex.Split includes captured groups in its output, so each bare token or the inside
			// of each quoted string becomes an element. For example, the remainder `"big sword" 3`
			// splits into "", "big sword", " ", "3", "", which the next line filters down to "big
			// sword" and "3".
			Regex regex = new Regex("(?<match>[a-zA-Z0-9-_.-]+)|\\\"(?<match>[\\w\\s]*)\"");
			List<string> args = regex.Split(commandString).ToList();
			args.RemoveAll((string m) => string.IsNullOrEmpty(m.Trim()));
			ConsoleCommand command;
			if (this.FindCommandByName(commandName, out command))
			{
				this.ExecuteCommand(command, args);
			}
			else
			{
				this.OutputMessage("Command \"" + commandName + "\" not found.");
			}
		}
		else
		{
			this.OutputMessage("Command not recognised.");
		}
	}

	public void PrintHelp(string commandName)
	{
		ConsoleCommand consoleCommand;
		// An unknown name produces no output at all.
		if (this.FindCommandByName(commandName, out consoleCommand))
		{
			string message = "No help available for command '" + commandName + "'.";
			if (consoleCommand.HelpString != string.Empty)
			{
				message = commandName + "\n" + consoleCommand.HelpString;
			}
			this.OutputMessage(message);
		}
	}

	public void OutputMessage(string message)
	{
		// Each entry starts with a newline; WriteLogToOutputPanel relies on this spacing when it
		// joins entries.
		this.m_outputLog.Add("\n" + message);
	}

	private void ExecuteCommand(ConsoleCommand command, List<string> args)
	{
		if (command != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			ConsoleCommandResult consoleCommandResult = command.Execute(args);
			if (command != null)
			{
				// Only Succeeded and Failed append the command's message. The other result types
				// show a fixed text, and any unlisted result type logs an empty entry.
				if (consoleCommandResult.Result == ConsoleCommandResultTypes.Succeeded)
				{
					stringBuilder.Append("OK.");
					if (consoleCommandResult.Message != string.Empty)
					{
						stringBuilder.AppendLine();
						stringBuilder.Append(consoleCommandResult.Message);
					}
				}
				else if (consoleCommandResult.Result == ConsoleCommandResultTypes.MissingParameters)
				{
					stringBuilder.Append("Command missing parameters.");
				}
				else if (consoleCommandResult.Result == ConsoleCommandResultTypes.InvalidParameters)
				{
					stringBuilder.Append("Invalid parameters.");
				}
				else if (consoleCommandResult.Result == ConsoleCommandResultTypes.Failed)
				{
					stringBuilder.Append("Command Failed.");
					if (consoleCommandResult.Message != string.Empty)
					{
						stringBuilder.AppendLine();
						stringBuilder.Append(consoleCommandResult.Message);
					}
				}
			}
			this.OutputMessage(stringBuilder.ToString());
		}
	}

	private bool IsAnyKeyPressed(Engine.Input.IInputContext context, IEnumerable<KeyCode> keys)
	{
		foreach (KeyCode key in keys)
		{
			// For BackQuote, the result depends only on whether its character appears in this
			// frame's typed text, and no later key in the list is checked.
			if (key == KeyCode.BackQuote)
			{
				return context.Keyboard.inputString.Contains(KeyCodeToUnicodeConverter.Convert(key));
			}
			if (context.Keyboard.Key(key).JustPressed)
			{
				return true;
			}
		}
		return false;
	}

	[Serializable]
	public class KeyMappings
	{
		public List<KeyCode> ActivateToggle = new List<KeyCode>
		{
			KeyCode.BackQuote
		};

		public List<KeyCode> ScrollUpKeys = new List<KeyCode>
		{
			KeyCode.UpArrow
		};

		public List<KeyCode> ScrollDownKeys = new List<KeyCode>
		{
			KeyCode.DownArrow
		};

		public List<KeyCode> AutocompleteKeys = new List<KeyCode>
		{
			KeyCode.Tab
		};

		public IEnumerable<KeyCode> AllKeys
		{
			get
			{
				// Builds a new list on every call, in the order toggle, scroll up, scroll down,
				// autocomplete.
				List<KeyCode> list = new List<KeyCode>();
				list.AddRange(this.ActivateToggle);
				list.AddRange(this.ScrollUpKeys);
				list.AddRange(this.ScrollDownKeys);
				list.AddRange(this.AutocompleteKeys);
				return list;
			}
		}
	}

	public class HelpCommand : ConsoleCommand
	{
		private DebugConsole m_console;

		public HelpCommand(DebugConsole console)
		{
			this.m_console = console;
			base.DefineArg<string>(0, "command", false);
		}

		protected override ConsoleCommand.Output Process(CommandParameters parameters)
		{
			// With an argument, only that command's help is printed. Without one, every registered
			// name is logged as its own entry.
			if (parameters.Contains("command") && parameters["command"] != null)
			{
				this.m_console.PrintHelp(parameters["command"].RawValue);
				return ConsoleCommand.Output.Succeed();
			}
			IEnumerator<string> enumerator = this.m_console.AllCommandNames();
			while (enumerator.MoveNext())
			{
				this.m_console.OutputMessage(enumerator.Current);
			}
			return ConsoleCommand.Output.Succeed();
		}
	}
}
