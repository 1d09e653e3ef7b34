/*
 * Defines the sink that Print forwards already filtered and formatted messages to, with one method
 * per severity.
 */
using System.IO;

namespace RENRINO.Core.Print
{
    public interface IDebug
    {
        StreamWriter StandardOutput { get; set; }
        StreamWriter StandardError { get; set; }

        void Info(string message);
        void Log(string message);
        void Warning(string message);
        void Error(string message);
        
    }
}
