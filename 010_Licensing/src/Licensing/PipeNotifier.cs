/*
 * Sends a progress message to a named pipe, joining source, current, total and message with one
 * separator. It sends nothing when a stored setting equals a given value. Every failure is
 * ignored.
 */
using System;
using System.IO;
using System.IO.Pipes;
namespace Licensing
{
  static class PipeNotifier
  {
    internal static void SendNotification(string source, int current, int total, string message)
    {
      try
      {
        if (KeyValueStore.GetString(StringTable.GetString(12814)) == StringTable.GetString(12855))
        {
          return;
        }
        using (NamedPipeClientStream pipe = new NamedPipeClientStream(StringTable.GetString(12864), StringTable.GetString(12867), (PipeDirection)ConfigNumbers.GetInt32(2752), (PipeOptions)ConfigNumbers.GetInt32(2756)))
        {
          using (StreamWriter writer = new StreamWriter(pipe))
          {
            // If no server answers within the timeout, Connect throws TimeoutException, which the
            // empty catch absorbs.
            pipe.Connect(ConfigNumbers.GetInt32(2760));
            if (pipe.IsConnected)
            {
              writer.Write(source + StringTable.GetString(12900) + current.ToString() + StringTable.GetString(12900) + total.ToString() + StringTable.GetString(12900) + message);
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
