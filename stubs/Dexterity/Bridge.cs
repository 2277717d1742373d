// Stand-in for Dynamics GP's Dexterity bridge (Microsoft.Dexterity.Bridge): the add-in contract,
// the dialog and field types that the add-ins use, and the calls by which the host raises events.
using System;
using System.ComponentModel;

namespace Microsoft.Dexterity.Bridge
{
    /// <summary>
    /// An add-in that the host creates and initializes at start.
    /// </summary>
    public interface IDexterityAddIn
    {
        void Initialize();
    }

    /// <summary>
    /// The GP clients that can load an add-in.
    /// </summary>
    [Flags]
    public enum DexPlatforms
    {
        DesktopClient = 1,
        WebClient = 2
    }

    /// <summary>
    /// Names the clients that an add-in supports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SupportedDexPlatformsAttribute : Attribute
    {
        public SupportedDexPlatformsAttribute(DexPlatforms platforms)
        {
        }
    }

    /// <summary>
    /// The answer to a modal dialog; None leaves the dialog to the user.
    /// </summary>
    public enum DialogResponse
    {
        None,
        Ok,
        Button1
    }

    public class BeforeModalDialogEventArgs : EventArgs
    {
        public BeforeModalDialogEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public DialogResponse Response { get; set; }
    }

    /// <summary>
    /// A field value that the add-in reads.
    /// </summary>
    public class FieldReadOnly<T>
    {
        public T Value { get; protected set; }

        public static implicit operator FieldReadOnly<T>(T value)
        {
            return new FieldReadOnly<T> { Value = value };
        }
    }

    /// <summary>
    /// A window, global or local field that the add-in reads and writes.
    /// </summary>
    public class Field<T> : FieldReadOnly<T>
    {
        public new T Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }
    }

    /// <summary>
    /// A push button; RunValidate runs it as a click does.
    /// </summary>
    public class ButtonField
    {
        public event EventHandler ClickAfterOriginal;

        public void RunValidate()
        {
            ClickAfterOriginal?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A form's window; the host calls Open and ShowModalDialog to raise its events.
    /// </summary>
    public class WindowBase
    {
        public event CancelEventHandler OpenBeforeOriginal;

        public event EventHandler OpenAfterOriginal;

        public event EventHandler<BeforeModalDialogEventArgs> BeforeModalDialog;

        public void Open()
        {
            var e = new CancelEventArgs();
            OpenBeforeOriginal?.Invoke(this, e);
            if (!e.Cancel)
            {
                OpenAfterOriginal?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the response that an add-in gave, or None when the user is to answer.
        /// </summary>
        public DialogResponse ShowModalDialog(string message)
        {
            var e = new BeforeModalDialogEventArgs(message);
            BeforeModalDialog?.Invoke(this, e);
            return e.Response;
        }
    }
}
