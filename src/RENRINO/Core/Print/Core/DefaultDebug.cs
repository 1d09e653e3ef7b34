/*
 * Writes each message to the console as one line stamped with the current local time and a
 * severity tag, in a colour chosen by severity, and sets the colour back afterwards.
 */
using System;
using System.IO;

namespace RENRINO.Core.Print.Core
{
    internal class DefaultDebug : IDebug
    {
        /// <summary>
        /// Read anew on each access, so every line carries the time it was written.
        /// </summary>
        private string Date => DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss");
        public StreamReader StandardInput { get; set; }
        public StreamWriter StandardOutput { get; set; }
        public StreamWriter StandardError { get; set; }

        public void Info(string message)
        {
            // Resetting after the write keeps later console output from inheriting this colour.
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine("[" + Date + "][Info]:" + message);
            Console.ResetColor();
        }

        public void Warning(string message)
        {
            Console.ForegroundColor = ConsoleColor.DarkGray;
            Console.WriteLine("[" + Date + "][Warning]:" + message);
            Console.ResetColor();

        }

        public void Log(string message)
        {
            Console.ForegroundColor = ConsoleColor.DarkYellow;

            Console.WriteLine("[" + Date + "][Log]:" + message);
            Console.ResetColor();
        }


        public void Error(string message)
        {
            Console.ForegroundColor = ConsoleColor.Red; 

            Console.WriteLine("[" + Date + "][Error]:" + message);
            Console.ResetColor();

        }

        
    }
}
