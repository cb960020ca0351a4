// Stand-in for the host program's EDD forms: a modal WinForms form over a menu of an object's EDD.
// It works on a transaction view of the object, committed on OK and dropped otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.UiCore.ActionItems;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.UI.ControlAdapter;

namespace Siemens.Automation.Pdm.UI.Factory
{
    internal sealed class EddForm : Form, IFormAdapter
    {
        private readonly uint m_View;
        private readonly Dictionary<string, Control> m_Fields = new Dictionary<string, Control>();
        private readonly Dictionary<string, DLG_AttributeChangedNotify> m_Notifies = new Dictionary<string, DLG_AttributeChangedNotify>();
        private readonly Timer m_CloseTimer;

        public EddForm(IEddItemBase menu, List<IFormButton> buttons, bool bAllowCancel)
        {
            CEddOMApiWrapper.EDD_StartTransaction(menu.EddOmObject, ref m_View);
            var item = CEddlApiWrapper.Item(menu.EddlItem);
            object title = CEddlApiWrapper.EDDL_GetAttrValue(menu.EddlItem, EDDL_ATTRID.EDDL_ATTR_LABEL, m_View);
            if(item.TitleVariable != null)
            {
                CEddOMApiWrapper.EDD_GetAttribute(m_View, item.TitleVariable, ref title);
            }
            Text = Convert.ToString(title);
            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(layout);
            foreach(var variable in Variables(item))
            {
                AddField(layout, variable);
            }

            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            Controls.Add(buttonPanel);
            object abortContext = false;
            CEddOMApiWrapper.EDD_GetAttribute(m_View, "var_ContextAbortMethod", ref abortContext);
            bool cancel = bAllowCancel && !Convert.ToBoolean(abortContext);
            if(buttons == null)
            {
                buttons = new List<IFormButton> { new Basics.Forms.FormButton { ActionResult = ActionResult.Ok, Text = "OK" } };
                if(cancel)
                {
                    buttons.Add(new Basics.Forms.FormButton { ActionResult = ActionResult.Cancel, Text = "Cancel" });
                }
            }
            foreach(var formButton in buttons.AsEnumerable().Reverse())
            {
                var button = new Button { Text = formButton.Text, Name = formButton.Text, AutoSize = true };
                var target = formButton;
                button.Click += (sender, e) => Answer(target);
                buttonPanel.Controls.Add(button);
            }
            ControlBox = cancel;
            Width = 520;
            Height = 120 + 30 * m_Fields.Count;
            StartPosition = FormStartPosition.CenterScreen;

            object seconds = null;
            if(item.CloseAfterVariable != null && CEddOMApiWrapper.EDD_GetAttribute(m_View, item.CloseAfterVariable, ref seconds) >= 0)
            {
                m_CloseTimer = new Timer { Interval = Math.Max(1, Convert.ToInt32(seconds) * 1000) };
                m_CloseTimer.Tick += (sender, e) => Answer(buttons[0]);
                m_CloseTimer.Start();
            }
        }

        /// <summary>
        /// The variables the menu shows: its own, those of its sub-menus, and for a list the
        /// variable that each slot in use names by its default value.
        /// </summary>
        private IEnumerable<string> Variables(EddlItem item)
        {
            foreach(var child in CEddlApiWrapper.EDDL_GetChildren(item.Handle, m_View).Select(CEddlApiWrapper.Item).Where(c => c.Validity?.Invoke(m_View) ?? true))
            {
                switch(child.ClassId)
                {
                case EDDL_CLASSID.CLASSID_VARIABLE:
                    if(item.ClassId == EDDL_CLASSID.CLASSID_LIST)
                    {
                        yield return Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(child.Handle, EDDL_ATTRID._DEFAULT_VALUE, m_View));
                    }
                    else
                    {
                        yield return child.Name;
                    }
                    break;
                case EDDL_CLASSID.EDDL_CLASS_MENU:
                case EDDL_CLASSID.CLASSID_LIST:
                    foreach(var name in Variables(child))
                    {
                        yield return name;
                    }
                    break;
                }
            }
        }

        private void AddField(TableLayoutPanel layout, string name)
        {
            IntPtr root = Common.EddAccess.EddManager.GetMetaRoot(m_View);
            var variable = CEddlApiWrapper.Item(CEddlApiWrapper.EDDL_GetObject(root, name, m_View));
            if(variable == null || m_Fields.ContainsKey(name))
            {
                return;
            }
            var handling = (EDDL_HANDLING)CEddlApiWrapper.EDDL_GetAttrValue(variable.Handle, EDDL_ATTRID._HANDLING, m_View);
            bool writable = (handling & EDDL_HANDLING.r_WRITE) != 0;
            Control field;
            if(variable.Type == VT_TYPES.VT_ENUMERATED)
            {
                field = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = writable };
            }
            else
            {
                field = new TextBox { ReadOnly = !writable, Multiline = variable.Type == VT_TYPES.VT_ASCII };
            }
            field.Name = name;
            field.Tag = variable;
            field.Width = 300;
            layout.Controls.Add(new Label { Text = Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(variable.Handle, EDDL_ATTRID.EDDL_ATTR_LABEL, m_View)), AutoSize = true });
            layout.Controls.Add(field);
            m_Fields[name] = field;
            Refresh(name);
            DLG_AttributeChangedNotify notify = () => OnAttributeChanged(name);
            m_Notifies[name] = notify;
            CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(notify, m_View, name);
        }

        private void OnAttributeChanged(string name)
        {
            if(IsHandleCreated && InvokeRequired)
            {
                BeginInvoke((Action)(() => Refresh(name)));
            }
            else if(!IsDisposed)
            {
                Refresh(name);
            }
        }

        private void Refresh(string name)
        {
            object value = null;
            CEddOMApiWrapper.EDD_GetAttribute(m_View, name, ref value);
            var field = m_Fields[name];
            if(field is ComboBox combo)
            {
                var variable = (EddlItem)combo.Tag;
                string[] options = variable.Options;
                if(variable.OptionsVariable != null)
                {
                    object list = null;
                    CEddOMApiWrapper.EDD_GetAttribute(m_View, variable.OptionsVariable, ref list);
                    options = Convert.ToString(list).Split(';');
                }
                combo.Items.Clear();
                combo.Items.AddRange(options ?? new string[0]);
                int index = Convert.ToInt32(value);
                combo.SelectedIndex = index < combo.Items.Count ? index : -1;
            }
            else
            {
                field.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private void Answer(IFormButton button)
        {
            button.Selected = true;
            DialogResult = button.ActionResult == ActionResult.Cancel ? DialogResult.Cancel : DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_CloseTimer?.Dispose();
            foreach(var notify in m_Notifies)
            {
                CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(notify.Value, m_View, notify.Key);
            }
            if(DialogResult == DialogResult.OK)
            {
                foreach(var field in m_Fields.Where(f => f.Value is ComboBox ? f.Value.Enabled : !((TextBox)f.Value).ReadOnly))
                {
                    object value = field.Value is ComboBox combo ? (object)combo.SelectedIndex : field.Value.Text;
                    CEddOMApiWrapper.EDD_SetAttribute(m_View, field.Key, value);
                }
                CEddOMApiWrapper.EDD_CommitTransaction(m_View);
            }
            else
            {
                CEddOMApiWrapper.EDD_DeleteObject(m_View);
            }
            base.OnFormClosed(e);
        }
    }
}
