// Stand-in for the host program's UI services: message boxes, the message log, the forms over an
// object's EDD menus, the main window access and the user action names.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.UiCore.ActionItems;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.Interfaces.MessageLog;
using Siemens.Automation.Pdm.UI.ControlAdapter;

namespace Siemens.Automation.Pdm.Common.UiCore.ActionItems
{
    public enum ActionResult
    {
        Ok,
        Cancel,
    }
}

namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    public interface IFormButton
    {
        ActionResult ActionResult { get; set; }

        string Text { get; set; }

        bool Selected { get; set; }
    }
}

namespace Siemens.Automation.Pdm.Interfaces.MessageLog
{
    public enum MessageLevel
    {
        Information,
        Warning,
        Error,
    }

    public interface IMessageLogManager
    {
        void WriteLog(DateTime time, string sSource, string sText, MessageLevel level);

        void ShowMessageWindow(IWin32Window owner);
    }
}

namespace Siemens.Automation.Pdm.UI
{
    public class UserActionManager
    {
        public enum ChangeLogActions
        {
            UNKNOWN,
            EXPORT_FINISHED,
            IMPORT_FINISHED,
            LOAD_TO_PC_FINISHED,
            LOAD_TO_DEVICE_FINISHED,
            DEVICE_DIAGNOSIS_FINISHED,
        }
    }
}

namespace Siemens.Automation.Pdm.UI.Basics.Forms
{
    public class FormButton : IFormButton
    {
        public ActionResult ActionResult { get; set; }

        public string Text { get; set; }

        public bool Selected { get; set; }
    }
}

namespace Siemens.Automation.Pdm.UI.Basics.MainWindowAccess
{
    public static class MainWindowAccess
    {
        /// <summary>The host's main window; there is none here.</summary>
        public static Control MainWindowControl => null;
    }
}

namespace Siemens.Automation.Pdm.UI.Basics
{
    public sealed class MessageBoxService
    {
        private static readonly MessageBoxService s_Instance = new MessageBoxService();

        public static MessageBoxService GetInstance()
        {
            return s_Instance;
        }

        public DialogResult ShowMessageBox(string sText, string sCaption, uint? hEddObject, MessageBoxIcon icon, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return MessageBox.Show(sText, sCaption, buttons, icon);
        }
    }
}

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    public interface IFormAdapter
    {
        DialogResult DialogResult { get; }
    }
}

namespace Siemens.Automation.Pdm.UI.Factory
{
    public enum FormType
    {
        Modal,
        MenuForm,
    }

    public sealed class UIFactory
    {
        private static readonly UIFactory s_Instance = new UIFactory();

        public static UIFactory GetInstance()
        {
            return s_Instance;
        }

        /// <summary>The host hides or shows its progress window here; there is none in this stand-in.</summary>
        public void ShowProgressDialog(int nProgress, bool bVisible)
        {
        }

        public IMessageLogManager CreateMessageLogManager()
        {
            return new MessageLogManager();
        }

        public IFormAdapter CreateForm(IEddItem item, IWin32Window owner)
        {
            return Show(new EddForm((IEddItemBase)item, null, true), owner);
        }

        /// <summary>A form with the given buttons, or with OK and Cancel when there are none.</summary>
        public IFormAdapter CreateForm(IEddItem item, List<IFormButton> buttons, FormType formType)
        {
            return CreateForm(item, buttons, true, formType);
        }

        public IFormAdapter CreateForm(IEddItem item, List<IFormButton> buttons, bool bAllowCancel, FormType formType)
        {
            return Show(new EddForm((IEddItemBase)item, buttons, bAllowCancel), null);
        }

        private static IFormAdapter Show(EddForm form, IWin32Window owner)
        {
            using(form)
            {
                form.ShowDialog(owner);
                return form;
            }
        }
    }

    /// <summary>The message log: entries are kept, and shown in a modeless window.</summary>
    internal sealed class MessageLogManager : IMessageLogManager
    {
        private readonly List<string> m_Entries = new List<string>();
        private Form m_Window;
        private ListBox m_List;

        public void WriteLog(DateTime time, string sSource, string sText, MessageLevel level)
        {
            string entry = string.Format("{0:G} {1} {2}: {3}", time, level, sSource, sText);
            m_Entries.Add(entry);
            if(m_List != null && !m_List.IsDisposed)
            {
                m_List.Items.Add(entry);
            }
        }

        public void ShowMessageWindow(IWin32Window owner)
        {
            if(m_Window == null || m_Window.IsDisposed)
            {
                m_Window = new Form { Text = "Messages", Width = 600, Height = 300 };
                m_List = new ListBox { Name = "Messages", Dock = DockStyle.Fill };
                m_List.Items.AddRange(m_Entries.ToArray());
                m_Window.Controls.Add(m_List);
                m_Window.Show(owner);
            }
            m_Window.Activate();
        }
    }
}
