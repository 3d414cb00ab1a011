/// <summary>
/// Records how a console command run ended: a result kind plus a message that stays empty unless
/// one is given, with factories for plain success and failure. Succeeded is true only for the
/// Succeeded kind, so InvalidParameters and MissingParameters count as failures just like Failed.
/// </summary>
public enum ConsoleCommandResultTypes
{
	Succeeded = 0,
	Failed = 1,
	InvalidParameters = 2,
	MissingParameters = 3,
	
	MAX
}

public class ConsoleCommandResult
{
	//-------------------------------------------------------------------------
	public ConsoleCommandResult()
	{
	}

	public ConsoleCommandResult(ConsoleCommandResultTypes result)
	{
		Result = result;
	}
	
	public ConsoleCommandResult(ConsoleCommandResultTypes result, string message)
		: this (result)
	{
		Message = message;
	}

	/// <summary>
	/// One shared instance; its public fields are mutable, so any change to them is seen by every
	/// holder.
	/// </summary>
	public static readonly ConsoleCommandResult EmptyFail = new ConsoleCommandResult(ConsoleCommandResultTypes.Failed);

	public bool Succeeded
	{
		get
		{
			// Only the exact Succeeded kind passes; every other value, MAX included, reads as
			// failure.
			return Result == ConsoleCommandResultTypes.Succeeded;
		}
	}

	//-------------------------------------------------------------------------
	public static ConsoleCommandResult Fail()
	{
		return new ConsoleCommandResult(ConsoleCommandResultTypes.Failed);
	}
	
	public static ConsoleCommandResult Fail(string message)
	{
		return new ConsoleCommandResult(ConsoleCommandResultTypes.Failed, message);
	}
	
	public static ConsoleCommandResult Succeed()
	{
		return new ConsoleCommandResult(ConsoleCommandResultTypes.Succeeded);
	}

	public static ConsoleCommandResult Succeed(string message)
	{
		return new ConsoleCommandResult(ConsoleCommandResultTypes.Succeeded, message);
	}

	//-------------------------------------------------------------------------
	public ConsoleCommandResultTypes	Result;
	public string Message = string.Empty;
}
