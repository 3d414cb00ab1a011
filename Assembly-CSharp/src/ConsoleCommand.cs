/*
 * Base for debug console commands. Subclasses declare positional arguments and named options with
 * DefineArg and DefineOption on a parser owned by each command. Execute hands the raw strings to
 * that parser and, if parsing succeeds, passes the parsed collection to the subclass's Process. It
 * then maps the returned Output onto a ConsoleCommandResult. A parse failure becomes
 * InvalidParameters, a thrown MissingParameterException becomes MissingParameters, and any other
 * exception reaches the caller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Execute catches this type and reports MissingParameters instead of letting it escape.
/// </summary>
public class MissingParameterException : UnityException
{
	public MissingParameterException()
	{
	}
}

public abstract class ConsoleCommand
{
	//-------------------------------------------------------------------------
	public ConsoleCommand()
	{
	}
	
	/// <summary>
	/// Called only after parsing succeeded. The result must not be null, because Execute reads its
	/// Succeeded field directly.
	/// </summary>
	protected abstract Output Process(CommandParameters parameters);

	public virtual string HelpString
	{
		get	{ return string.Empty; }
	}

	//-------------------------------------------------------------------------
	public class Output
	{
		//---------------------------------------------------------------------
		public Output(bool result)
		{
			Succeeded = result;
		}

		public Output(bool result, string message)
			: this (result)
		{
			Message = message;
		}
		
		//---------------------------------------------------------------------
		public static Output Fail()
		{
			return new Output(false);
		}
		
		public static Output Fail(string message)
		{
			return new Output(false, message);
		}
		
		public static Output Succeed()
		{
			return new Output(true);
		}
		
		public static Output Succeed(string message)
		{
			return new Output(true, message);
		}

		//---------------------------------------------------------------------
		public static Output SucceedFormatted(string message, params object[] formatParams)
		{
			// Uses string.Format, so placeholders must match the arguments. For example ("{0}
			// items", 3) gives the message "3 items".
			return new Output(true, string.Format(message, formatParams));
		}

		//---------------------------------------------------------------------
		public bool Succeeded;
		/// <summary>
		/// Starts empty so outputs built without a message still carry non-null text.
		/// </summary>
		public string Message = string.Empty;
	}

	public ConsoleCommandResult Execute(List<string> rawParameters)
	{
		try
		{
			CommandParameters	paramsColl = null;
			// Parsing failure returns InvalidParameters without calling Process.
			if(m_parameterParser.Parse(rawParameters, out paramsColl))
			{
				var	result = Process(paramsColl);
				if(result.Succeeded)
					return ConsoleCommandResult.Succeed(result.Message);
				else
					return ConsoleCommandResult.Fail(result.Message);
			}
			else
			{
				return new ConsoleCommandResult(ConsoleCommandResultTypes.InvalidParameters);
			}
		}
		catch(MissingParameterException)
		{
			// Only this exception type is converted; anything else thrown by parsing or Process
			// propagates.
			return new ConsoleCommandResult(ConsoleCommandResultTypes.MissingParameters);
		}
	}

	/// <summary>
	/// Registers a positional argument, passing T to the parser as a runtime Type.
	/// </summary>
	protected void DefineArg<T>(int index, string identifier, bool mandatory = false)
	{
		m_parameterParser.DefineArg(index, identifier, typeof(T), mandatory);
	}

	protected void DefineOption<T>(string identifier, bool mandatory = false)
	{
		m_parameterParser.DefineOption(identifier, typeof(T), mandatory);
	}

	CommandParameterParser m_parameterParser = new CommandParameterParser();
}
