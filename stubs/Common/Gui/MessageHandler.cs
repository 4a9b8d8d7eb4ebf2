// Stand-in for torneTec.Common.MessageHandler (the maker's message library): messages are written to standard output, one line each.
using System;
using System.Collections.Generic;

namespace torneTec.Common.MessageHandler
{
    public enum Severity
    {
        Information,
        Warning,
        Error,
        Question,
        SevInfo,
        SevNotice,
        SevWarning,
        SevError,
        SevQuery
    }

    public enum DialogFormat
    {
        OK,
        OKCancel,
        OKMessage,
        YesNo,
        Retry,
        Exception,
        DialogShow,
        DialogNoUpdate,
        DialogYesNoCancel,
        LogonlyNoDlg
    }

    public enum DialogResultCode
    {
        OK,
        Cancel,
        Yes,
        No
    }

    public abstract class BaseMessage
    {
        private readonly List<object> m_parameters = new List<object>();

        protected BaseMessage(Severity severity)
        {
            Severity = severity;
        }

        internal Severity Severity { get; }

        public string ModuleName { get; set; }

        public int MainModuleNumber { get; set; }

        public int SubModuleNumber { get; set; }

        public int MessageCode { get; set; }

        public DialogFormat DialogFormat { get; set; }

        public void AddParameter(object param)
        {
            m_parameters.Add(param);
        }

        /// <summary>The message name followed by its parameters.</summary>
        internal string Text
        {
            get
            {
                string text = GetType().Name;
                if (m_parameters.Count > 0)
                {
                    List<string> values = m_parameters.ConvertAll(p => p == null ? "" : p.ToString());
                    text += ": " + string.Join("; ", values);
                }
                return text.Replace("\r", " ").Replace("\n", " ");
            }
        }

        internal bool IsQuestion
        {
            get
            {
                return Severity == Severity.Question || Severity == Severity.SevQuery
                    || DialogFormat == DialogFormat.YesNo || DialogFormat == DialogFormat.DialogYesNoCancel;
            }
        }

        /// <summary>The answer given when nobody is there to answer: the declining one the format offers.</summary>
        internal DialogResultCode DefaultAnswer
        {
            get
            {
                switch (DialogFormat)
                {
                    case DialogFormat.YesNo:
                    case DialogFormat.DialogYesNoCancel:
                        return DialogResultCode.No;
                    case DialogFormat.OKCancel:
                    case DialogFormat.Retry:
                        return DialogResultCode.Cancel;
                    default:
                        return IsQuestion ? DialogResultCode.No : DialogResultCode.OK;
                }
            }
        }
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    public interface IContext : IDisposable
    {
        DialogResultCode Show();
    }

    public class MessageWrapper : IDisposable
    {
        private static readonly object s_lock = new object();
        private readonly int m_mainModuleNumber;
        private readonly int m_subModuleNumber;
        private readonly string m_moduleName;

        /// <summary>The user's answer to a question (the host's dialog); unset, the declining answer is given.</summary>
        public static Func<string, DialogResultCode> Answer;

        public MessageWrapper(int mainModuleNumber, int subModuleNumber, string moduleName)
        {
            m_mainModuleNumber = mainModuleNumber;
            m_subModuleNumber = subModuleNumber;
            m_moduleName = moduleName;
        }

        public DialogResultCode Submit(BaseMessage msg)
        {
            if (msg == null)
            {
                throw new ArgumentNullException("msg");
            }
            int main = msg.MainModuleNumber != 0 ? msg.MainModuleNumber : m_mainModuleNumber;
            int sub = msg.SubModuleNumber != 0 ? msg.SubModuleNumber : m_subModuleNumber;
            string module = msg.ModuleName ?? m_moduleName;
            lock (s_lock)
            {
                Console.Out.WriteLine("{0}-{1}-{2} {3} [{4}] {5}", main, sub, msg.MessageCode, msg.Severity, module, msg.Text);
                Console.Out.Flush();
            }
            return msg.IsQuestion && Answer != null ? Answer(msg.Text) : msg.DefaultAnswer;
        }

        public IContext CreateContext(BaseMessage msg)
        {
            return new Context(this, msg);
        }

        public void Dispose()
        {
        }

        private sealed class Context : IContext
        {
            private readonly MessageWrapper m_wrapper;
            private readonly BaseMessage m_message;

            public Context(MessageWrapper wrapper, BaseMessage message)
            {
                m_wrapper = wrapper;
                m_message = message;
            }

            public DialogResultCode Show()
            {
                return m_wrapper.Submit(m_message);
            }

            public void Dispose()
            {
            }
        }
    }
}
