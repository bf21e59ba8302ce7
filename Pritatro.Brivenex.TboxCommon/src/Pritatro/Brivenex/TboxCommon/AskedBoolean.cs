using System.Windows.Forms;
using Pritatro.Brivenex.TboxCommon.UI;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Represents responses the user avoided to answer until later he answers the message box which has response 'NoToAll' or 'YesToAll'. You can
    /// obtain the response by referring the instance itself. You can serialize and deserialize the state of the instance by
    /// using <see cref="SerializableState"/>.
    /// </summary>
    /// <remarks>
    /// Usually you have to block other processes until the message box is replied by user. But some of the case the message box appears
    /// in very brother parts of the products and the other products. It blocks users' operation. We provide this class for those cases.
    /// And you can block processes later in the neccesary time as shown in code sample.
    /// </remarks>
    /// <example>
    /// You can write as following code.
    /// <code>
    /// public class MyClass
    /// {
    ///    AskedBoolean confirmDeletion;
    ///    public void ValidateCondition()
    ///    {
    ///       confirmDeletion = new AskedBoolean("Really?", "Check");
    ///    }
    ///
    ///    public void DoDelete()
    ///    {
    ///       if (confirmDeletion) {
    ///          delete();
    ///       }
    ///    }
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="CheckedMessageBox" />
    public sealed class AskedBoolean
    {
        /// <summary>
        /// Holds the last answer, or a default-button hint loaded through SerializableState; it
        /// counts as an answer only while hasValue is true.
        /// </summary>
        bool? value;
        /// <summary>
        /// True once the answer should be reused without asking again; it is set by reference from
        /// CheckedMessageBox.Show or by SerializableState.
        /// </summary>
        bool hasValue;

        string message;
        string caption;
        string helpKeyword;

        /// <summary>
        /// Creates new instance with specified message and title.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="title">The title of the message box</param>
        public AskedBoolean(string message, string title)
        {
            this.message = message;
            this.caption = title;
        }

        /// <summary>
        /// Creates new instance with specified message, title and help keyword.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="helpKeyword">The context ID of the help.</param>
        public AskedBoolean(string message, string title, string helpKeyword)
            : this(message, title)
        {
            this.helpKeyword = helpKeyword;
        }

        /// <summary>
        /// Gets the value. If the underlyging state inside is <c>null</c>, it invokes the message box and stores the result according
        /// to the result of the message box.
        /// </summary>
        /// <value>
        /// The value of boolean.
        /// </value>
        public bool Value
        {
            get
            {
                if (!this.hasValue)
                {
                    // A stored value with no answer decides only the default button: true selects
                    // Button1 and false selects Button2. When nothing is stored, the message box
                    // picks its own default.
                    MessageBoxDefaultButton? defaultButton = this.value == null ? (MessageBoxDefaultButton?)null : (this.value.Value ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
                    // hasValue is passed by reference, so CheckedMessageBox decides whether this
                    // answer is kept. If it stays false, the next read shows the box again and
                    // uses this answer as the default.
                    this.value = (CheckedMessageBox.Show(this.message, this.caption, defaultButton, this.helpKeyword, ref this.hasValue) == DialogResult.Yes);
                }
                return this.value.Value;
            }
        }

        /// <summary>
        /// Evaluates the value.
        /// </summary>
        /// <param name="ab">The object to be converted.</param>
        /// <returns>Result of property <see cref="Value"/>.</returns>
        public static implicit operator bool(AskedBoolean ab)
        {
            return ab.Value;
        }

        /// <summary>
        /// Gets or sets the state serializable.
        /// </summary>
        /// <value>
        /// The state inside. It is nullable.
        /// </value>
        public bool? SerializableState
        {
            get
            {
                // An answer that has not been kept reads as null. The default-button hint is
                // therefore not kept through a round trip.
                return hasValue ? value : null;
            }
            set
            {
                // Any non-null state counts as a kept answer, so Value returns it without asking.
                hasValue = value != null;
                this.value = value;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        /// <remarks>
        /// It does exactly the same as substitution of parameter to the property <see cref="SerializableState"/> and getting the property <see cref="Value"/> and
        /// result to <paramref name="state"/>.
        /// </remarks>
        public bool GetValue(ref bool? state)
        {
            // The caller keeps the state between calls. Passing null asks the user, and the kept
            // answer, if any, is written back to state.
            this.SerializableState = state;
            bool ret = Value;
            state = SerializableState;
            return ret;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message given to the constructor.
        /// </value>
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                this.message = value;
            }
        }
    }
}
