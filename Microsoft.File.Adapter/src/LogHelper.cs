using System;
using System.IO;

namespace Microsoft.File.Adapter {
  /// <summary>
  /// Log Helper
  /// </summary>
  public class LogHelper {
    /// <summary>
    /// Write log info to log file
    /// </summary>
    public static void WriteLogDetails(string logPath, string logMessage) {
      // Append mode keeps existing entries and creates the file when missing.
      using(StreamWriter objStreamWriter = new StreamWriter(logPath, true)) {
        // Newline goes before each message, so a new file starts with an empty line.
        objStreamWriter.Write(Environment.NewLine + logMessage);
      }
    }
  }
}
