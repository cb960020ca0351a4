using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SystemDialogs.Tests
{
    /// <summary>
    /// Tests that show forms. No form installs its synchronization context on the test's thread,
    /// where an awaiting test would wait to be resumed by a message loop that no longer runs.
    /// </summary>
    public abstract class FormTests
    {
        static FormTests()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }
    }

    /// <summary>
    /// Answers the real windows as a person would: from a background thread it waits for a
    /// window, then fills its controls and clicks its buttons on the window's own thread.
    /// </summary>
    internal static class UiDriver
    {
        private const int TimeoutMilliseconds = 20000;

        /// <summary>Waits for an open window with that caption and answers it; closes every window when none comes.</summary>
        public static Task Answer(string caption, Action<Form> answer)
        {
            return Answer(caption, form => true, answer);
        }

        /// <summary>Answers the window once it is ready.</summary>
        public static Task Answer(string caption, Func<Form, bool> ready, Action<Form> answer)
        {
            return Task.Run(() =>
            {
                var until = DateTime.Now.AddMilliseconds(TimeoutMilliseconds);
                while(DateTime.Now < until)
                {
                    var form = OpenForms().FirstOrDefault(f => f.Text == caption);
                    if(form != null && (bool)form.Invoke(ready, form))
                    {
                        Thread.Sleep(200);
                        form.Invoke((Action)(() => answer(form)));
                        return;
                    }
                    Thread.Sleep(50);
                }
                foreach(var form in OpenForms())
                {
                    form.BeginInvoke((Action)form.Close);
                }
                throw new TimeoutException("No window " + caption);
            });
        }

        /// <summary>Answers a message box with the button and gives the text it showed.</summary>
        public static async Task<string> AnswerMessageBox(string caption, string button)
        {
            string shown = null;
            await Answer(caption, form =>
            {
                shown = MessageText(form);
                Click(form, button);
            });
            return shown;
        }

        public static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().Where(f => !f.IsDisposed && f.IsHandleCreated && f.Visible).ToArray();
            }
            catch(InvalidOperationException)
            {
                return new Form[0];
            }
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach(Control child in parent.Controls)
            {
                yield return child;
                foreach(var grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        public static Control Field(Form form, string name)
        {
            return All(form).First(c => c.Name == name);
        }

        public static void Click(Form form, string text)
        {
            All(form).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>The text a message box shows.</summary>
        public static string MessageText(Form form)
        {
            var field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (string)field.GetValue(form);
        }
    }
}
