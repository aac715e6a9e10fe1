/*
 * Cancelable event data that adds a settable message and a Queryable flag that can be set only
 * through the constructor.
 */
using System.ComponentModel;
using System.Linq;

namespace Ralveto.Drivers.Grabbers.Events
{
  public class MessageCancelEventArgs : CancelEventArgs
  {
    private string message;
    public MessageCancelEventArgs()
    {
    }
    public MessageCancelEventArgs(string message)
      :base()
    {
      this.message = message;
    }
    public MessageCancelEventArgs(string message, bool queryable)
      : base()
    {
      this.message = message;
      this.queryable = queryable;
    }

    /// <summary>
    /// Only this overload passes an initial Cancel value. The other constructors leave Cancel at
    /// the CancelEventArgs default of false.
    /// </summary>
    public MessageCancelEventArgs(string message, bool queryable, bool cancel)
      : base(cancel)
    {
      this.message = message;
      this.queryable = queryable;
    }

    public string Message
    {
      get { return message; }
      set { message = value; }
    }

    private bool queryable;

    /// <summary>
    /// False for the parameterless and message-only constructors, because they never assign it.
    /// </summary>
    public bool Queryable
    {
      get { return queryable; }
      private set { queryable = value; }
    }
  }
}
