/*
 * A small command with a required int, an optional string and an enum option is used to test
 * ConsoleCommand parsing. Each case splits a line on spaces and compares the result type and the
 * message.
 */
using System;
using System.Linq;
using Xunit;

public class ConsoleCommandTests
{
    sealed class Double : ConsoleCommand
    {
        public Double()
        {
            DefineArg<int>(0, "amount", true);
            DefineArg<string>(1, "who");
            DefineOption<DayOfWeek>("day");
        }

        /// <summary>
        /// For "21 bob -DAY friday" this gives 21 * 2 = 42, then "bob", then Friday. Option names
        /// match regardless of case, and TryGet's defaults fill in any missing value.
        /// </summary>
        protected override Output Process(CommandParameters p) =>
            Output.Succeed(p.TryGet("amount", 0) * 2 + p.TryGet("who", "me") + p.TryGet("day", DayOfWeek.Monday));
    }

    [Theory]
    [InlineData("21 bob -DAY friday", ConsoleCommandResultTypes.Succeeded, "42bobFriday")]
    [InlineData("-day friday 21", ConsoleCommandResultTypes.Succeeded, "42meFriday")]
    [InlineData("", ConsoleCommandResultTypes.MissingParameters, "")]
    [InlineData("-day friday", ConsoleCommandResultTypes.MissingParameters, "")]
    [InlineData("abc", ConsoleCommandResultTypes.InvalidParameters, "")]
    [InlineData("99999999999", ConsoleCommandResultTypes.InvalidParameters, "")]
    [InlineData("21 -day funday", ConsoleCommandResultTypes.InvalidParameters, "")]
    [InlineData("21 -day", ConsoleCommandResultTypes.InvalidParameters, "")]
    [InlineData("21 bob extra", ConsoleCommandResultTypes.InvalidParameters, "")]
    public void ParsesArgumentsAndOptions(string line, ConsoleCommandResultTypes result, string message)
    {
        ConsoleCommandResult r = new Double().Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList());
        Assert.Equal((result, message), (r.Result, r.Message));
    }
}
