/*
 * Runs the console program end to end and checks what it prints. Run swaps Console.Out for a
 * StringWriter and restores it in finally, so a throwing Main leaves later tests printing
 * normally. Encrypt and decrypt use the same salt, password and bit count, so each test's output
 * is the other's input
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace AESsaveConsole.Tests
{
    public class ProgramTests
    {
        //Runs the program's Main with the arguments a user types and returns what it prints
        private static string Run(params string[] args)
        {
            StringWriter output = new StringWriter();
            TextWriter original = Console.Out;
            Console.SetOut(output);
            try
            {
                // Main is static, so the target is null, and args is wrapped so it arrives as a
                // single string array
                Assembly.Load("AESsaveConsole").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void EncryptPrintsBase64Result()
        {
            Assert.Equal("Result: XAT8RTZWaCRQpvBdJDSC/V==" + Environment.NewLine, Run("encrypt", "saltsalt", "secret", "256", "hello", "world"));
        }

        [Fact]
        public void DecryptPrintsPlainText()
        {
            // The expected text keeps a space after world before the newline
            Assert.Equal("Result: hello world " + Environment.NewLine, Run("decrypt", "saltsalt", "secret", "256", "XAT8RTZWaCRQpvBdJDSC/V=="));
        }

        //Wrong password, a bit count AES lacks, no arguments
        [Theory]
        [InlineData("decrypt", "saltsalt", "wrong", "256", "XAT8RTZWaCRQpvBdJDSC/V==")]
        [InlineData("encrypt", "saltsalt", "secret", "100", "hello")]
        [InlineData]
        public void BadInputPrintsError(params string[] args)
        {
            // Only the prefix is checked, so the message wording can change
            Assert.StartsWith("Error: ", Run(args));
        }
    }
}
