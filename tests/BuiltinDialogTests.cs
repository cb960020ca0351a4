/*
 * Tests the EDD builtin dialogs of a method through CBuiltinWrapper.EDDB_CallBuiltinDialog,
 * against a device object that each test gets fresh. UiDriver answers the dialogs, and the answer
 * is always set up before the call, because Call runs the builtin synchronously. Call passes in
 * and out arguments as parallel name and value arrays. The wrapper updates the out values through
 * m_Out by ref, so tests read results there after the call returns. The tests pin down return
 * codes: 0 for OK, -2 for a cancelled method, and -1 for mismatched arguments or a cancelled list.
 * They also check that builtin names match without regard to case, and which values reach the
 * object and its online counterpart.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddBuiltinsWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess;
using Xunit;
using static SystemDialogs.Tests.CommandInterfaceTests;

namespace SystemDialogs.Tests
{
    public class BuiltinDialogTests : FormTests
    {
        /// <summary>
        /// Caption the tests expect on the builtins' dialogs. It is also the source expected in the
        /// message-log entry that put_message writes.
        /// </summary>
        private const string Title = "Zero trim";
        /// <summary>
        /// A field initializer: xUnit builds a new instance for each test, so every test gets its
        /// own FT301 device for its builtin calls.
        /// </summary>
        private readonly uint m_Device = Create(Device, "FT301");
        /// <summary>
        /// Out values of the latest Call, which the wrapper gets by ref. Call replaces the array
        /// first, so nothing carries over from an earlier call.
        /// </summary>
        private object[] m_Out = new object[0];

        /// <summary>
        /// Runs the builtin inside method_ZeroTrim of the device. outNames and outValues default to
        /// empty arrays rather than null. The return value is the builtin's result code, which the
        /// tests compare with 0, -1, -2 or a chosen index.
        /// </summary>
        private int Call(string builtin, string[] inNames, object[] inValues, string[] outNames = null, object[] outValues = null)
        {
            m_Out = outValues ?? new object[0];
            return CBuiltinWrapper.EDDB_CallBuiltinDialog(m_Device, "method_ZeroTrim", false, builtin, inNames, inValues, outNames ?? new string[0], ref m_Out);
        }

        /// <summary>Calls the builtin while answering its message box, and gives the result and the text shown.</summary>
        private async Task<Tuple<int, string>> Answered(string builtin, string button, string[] inNames, object[] inValues)
        {
            // Set up before Call, because Call returns only once the message box has been
            // answered. Awaiting afterwards yields the text the box showed.
            var shown = UiDriver.AnswerMessageBox(Title, button);
            int result = Call(builtin, inNames, inValues);
            return Tuple.Create(result, await shown);
        }

        private int Item(string name)
        {
            // Looks the name up under the device's meta root and casts the handle to int. This is
            // the form in which the ids, var and menu arguments are passed in these tests.
            return (int)CEddlApiWrapper.EDDL_GetObject(EddManager.GetMetaRoot(m_Device), name, m_Device);
        }

        [Fact]
        public void PutMessageWritesTheLogAndOpensItsWindowUnlessSuppressed()
        {
            // MessageLogManager.WriteLog formats an entry as time, level, source, then ": " and
            // the text. The ending therefore checks both that the source is the title and that the
            // text is the prompt.
            Assert.Equal(0, Call("put_message", new[] { "prompt" }, new object[] { "Hello" }));
            var window = UiDriver.OpenForms().Single(f => f.Text == "Messages");
            Assert.EndsWith(Title + ": Hello", ((ListBox)UiDriver.Field(window, "Messages")).Items.Cast<string>().Last());
            // Closing a modeless form disposes it, so the later check for an absent Messages
            // window means something. ShowMessageWindow builds a new window once the old one is
            // disposed.
            window.Close();

            // The flag sits on object 1, not on this test's device, so the finally block resets it
            // for other tests. With it set, display_message is expected to return 0 without
            // opening the window.
            Set(1, "pdm_SuppressMessageLog", true);
            try
            {
                Assert.Equal(0, Call("display_message", new[] { "prompt" }, new object[] { "Quiet" }));
                Assert.DoesNotContain(UiDriver.OpenForms(), f => f.Text == "Messages");
            }
            finally
            {
                Set(1, "pdm_SuppressMessageLog", false);
            }
        }

        [Fact]
        public async Task AbortShowsTheNote()
        {
            Assert.Equal(Tuple.Create(0, "Note: The method was aborted."), await Answered("abort", "OK", new string[0], new object[0]));
        }

        [Fact]
        public async Task AcknowledgeGivesZeroOnOKAndMinusTwoOnCancel()
        {
            Assert.Equal(Tuple.Create(0, "Sure?"), await Answered("acknowledge", "OK", new[] { "prompt" }, new object[] { "Sure?" }));
            // Upper-case name: builtin names are expected to match without regard to case. Cancel
            // gives -2.
            Assert.Equal(-2, (await Answered("ACKNOWLEDGE", "Cancel", new[] { "prompt" }, new object[] { "Sure?" })).Item1);
        }

        [Fact]
        public async Task MessagesShowBitEnumerationsOneALineAndTheResponseCode()
        {
            // Worked example: the semicolon-separated "Low;High" is expected as two lines joined
            // by a line feed, and the response code 5 as the text "5".
            Assert.Equal(Tuple.Create(0, "Low\nHigh"), await Answered("display_bitenum", "OK", new[] { "prompt" }, new object[] { "Low;High" }));
            Assert.Equal(Tuple.Create(0, "5"), await Answered("display_response_code", "OK", new[] { "code" }, new object[] { 5 }));
        }

        [Fact]
        public async Task CommunicationErrorCancelledAbortsTheMethod()
        {
            // Cancelling the communication error box returns -2, as a cancelled acknowledge does.
            // The box shows the error argument as it was passed.
            Assert.Equal(Tuple.Create(-2, "No response"), await Answered("display_comm_error", "Cancel", new[] { "error" }, new object[] { "No response" }));
        }

        [Fact]
        public async Task AnUnknownBuiltinListsItsArguments()
        {
            // Here the caption is the title plus " - " and the builtin name. The box is expected
            // to list each in and out argument as name = value, with ??? for the null out value.
            var shown = UiDriver.AnswerMessageBox(Title + " - get_more", "OK");
            Assert.Equal(0, Call("get_more", new[] { "prompt" }, new object[] { "x" }, new[] { "value" }, new object[] { null }));
            Assert.Contains("prompt = x", await shown);
            Assert.Contains("value = ???", await shown);
        }

        [Fact]
        public void OutValuesThatDoNotMatchTheirNamesGiveMinusOne()
        {
            // One out name against two out values: the expected -1 comes without any dialog, so no
            // answer is set up.
            Assert.Equal(-1, Call("get_more", new[] { "prompt" }, new object[] { "x" }, new[] { "value" }, new object[] { null, null }));
        }

        [Fact]
        public async Task LocalValueInputReturnsTheTypedValueOfItsType()
        {
            // The string "old" is expected to give the ascii edit field, so the integer32 field
            // must not be on the form.
            var answer = UiDriver.Answer(Title, form =>
            {
                Assert.Equal("old", UiDriver.Field(form, "var_OldValue").Text);
                Assert.DoesNotContain(UiDriver.All(form), c => c.Name == "var_EditValue_integer32");
                UiDriver.Field(form, "var_EditValue_ascii").Text = "new";
                UiDriver.Click(form, "OK");
            });
            // The out value starts as "old", and after OK the typed text is expected in m_Out[0].
            Assert.Equal(0, Call("get_local_var_value", new[] { "prompt", "local_var" }, new object[] { "Name?", "old" }, new[] { "local_var" }, new object[] { "old" }));
            await answer;
            Assert.Equal("new", m_Out[0]);

            answer = UiDriver.Answer(Title, form =>
            {
                UiDriver.Field(form, "var_EditValue_integer32").Text = "42";
                UiDriver.Click(form, "OK");
            });
            // An int 5 as local_var gives the integer32 field, and the typed "42" comes back as
            // the int 42, not as a string.
            Assert.Equal(0, Call("GET_LOCAL_VAR_VALUE", new[] { "prompt", "local_var" }, new object[] { "Count?", 5 }, new[] { "local_var" }, new object[] { 5 }));
            await answer;
            Assert.Equal(42, m_Out[0]);

            answer = UiDriver.Answer(Title, form => UiDriver.Click(form, "Cancel"));
            // Cancel returns -2 and leaves the out value at the 5 that Call put into m_Out.
            Assert.Equal(-2, Call("get_local_var_value", new[] { "prompt", "local_var" }, new object[] { "Count?", 5 }, new[] { "local_var" }, new object[] { 5 }));
            await answer;
            Assert.Equal(5, m_Out[0]);
        }

        [Fact]
        public async Task SelectionsReturnTheChosenIndex()
        {
            string[] names = { "prompt", "option_list" };
            object[] values = { "Unit?", "bar;mbar;Pa" };
            var answer = UiDriver.Answer(Title, form =>
            {
                ((ComboBox)UiDriver.Field(form, "var_List")).SelectedIndex = 2;
                UiDriver.Click(form, "OK");
            });
            // select_from_list returns the chosen zero-based index as its result: index 2 is "Pa".
            Assert.Equal(2, Call("select_from_list", names, values));
            await answer;

            answer = UiDriver.Answer(Title, form =>
            {
                ((ComboBox)UiDriver.Field(form, "var_List")).SelectedIndex = 0;
                UiDriver.Click(form, "OK");
            });
            // select_from_menu instead returns 0 and puts the choice in the out value, counted
            // from one. Index 0 ("bar") gives 1.
            Assert.Equal(0, Call("select_from_menu", names, values, new[] { "selection" }, new object[] { 0 }));
            await answer;
            Assert.Equal(1, m_Out[0]);

            answer = UiDriver.Answer(Title, form => UiDriver.Click(form, "Cancel"));
            // A cancelled list gives -1 here, not the -2 of the other cancelled dialogs.
            Assert.Equal(-1, Call("SELECT_FROM_LIST", names, values));
            await answer;
        }

        [Fact]
        public async Task MenuDisplayReturnsThePressedButton()
        {
            int menu = Item("menu_Calibration");
            // The menu's form is expected under its own caption "Calibration", not the title, with
            // the option_list entries as clickable controls. Clicking Span, the second entry,
            // gives selection 1 and a return of 0.
            var answer = UiDriver.Answer("Calibration", form => UiDriver.Click(form, "Span"));
            Assert.Equal(0, Call("MenuDisplay", new[] { "menu", "option_list" }, new object[] { menu, "Zero;Span" }, new[] { "selection" }, new object[] { -1 }));
            await answer;
            Assert.Equal(1, m_Out[0]);
        }

        [Fact]
        public async Task DelaysCloseByThemselvesAndOnlyDelayCanBeCancelled()
        {
            // The short delays close without help, since no answer is set up. delay takes
            // delay_time and delayfor takes duration.
            Assert.Equal(0, Call("DELAY", new[] { "prompt", "delay_time" }, new object[] { "Wait", 1 }));
            Assert.Equal(0, Call("delayfor", new[] { "prompt", "duration" }, new object[] { "Wait", 1 }));

            var answer = UiDriver.Answer(Title, form => UiDriver.Click(form, "Cancel"));
            // With the larger 30 the test clicks Cancel. delay then gives -2, while delayfor still
            // returns 0.
            Assert.Equal(-2, Call("delay", new[] { "prompt", "delay_time" }, new object[] { "Wait", 30 }));
            await answer;
            answer = UiDriver.Answer(Title, form => UiDriver.Click(form, "Cancel"));
            Assert.Equal(0, Call("delayfor", new[] { "prompt", "duration" }, new object[] { "Wait", 30 }));
            await answer;
        }

        [Fact]
        public async Task DisplayShowsTheVariablesWithTheDevicesValues()
        {
            Set(Online(m_Device), "PV", 9.5f);
            Set(Online(m_Device), "TAG", "FT-401");
            // The first lambda is a condition on the form, here that PV shows 9.5. That value and
            // TAG's FT-401 were set only on the online object, so the dialog is expected to show
            // the device's values.
            var answer = UiDriver.Answer(Title, form => UiDriver.Field(form, "PV").Text == "9.5", form =>
            {
                Assert.Equal("Values", UiDriver.Field(form, "var_PDM_Prompt").Text);
                Assert.Equal("FT-401", UiDriver.Field(form, "TAG").Text);
                UiDriver.Click(form, "OK");
            });

            // ids holds item handles from Item. The form is expected to have a field named after
            // each variable.
            Assert.Equal(0, Call("display", new[] { "prompt", "ids" }, new object[] { "Values", new[] { Item("PV"), Item("TAG") } }));
            await answer;
        }

        [Fact]
        public async Task DisplayDynamicsRebuildsThePromptWhenADeviceValueChanges()
        {
            // Count taken before the call; the same count is expected once the dialog has closed.
            int notifies = CEddOMApiWrapper.EDD_GetAttributeChangedNotifyCount();
            Set(Online(m_Device), "PV", 2.5f);
            // Both answers are set up before the blocking Call. The first sets the online PV to
            // 3.25 once the prompt reads 2.5. The second, whose condition holds only after that
            // change, clicks OK.
            var answer = UiDriver.Answer(Title, form => UiDriver.Field(form, "Builtin_prompt").Text == "Pressure 2.5 bar", form =>
                Set(Online(m_Device), "PV", 3.25f));
            // Worked example: %[.1f]{0} formats the value of the first id with one decimal, so
            // 3.25 is expected as "3.3".
            var changed = UiDriver.Answer(Title, form => UiDriver.Field(form, "Builtin_prompt").Text == "Pressure 3.3 bar", form =>
                UiDriver.Click(form, "OK"));

            Assert.Equal(0, Call("display_dynamics", new[] { "prompt", "ids", "objects" }, new object[] { "Pressure %[.1f]{0} bar", new[] { Item("PV") }, null }));
            await answer;
            await changed;
            // After OK the changed device value is also expected on the object itself, not only on
            // the online object.
            Assert.Equal(3.25f, Get(m_Device, "PV"));
            Assert.Equal(notifies, CEddOMApiWrapper.EDD_GetAttributeChangedNotifyCount());

            answer = UiDriver.Answer(Title, form => UiDriver.Click(form, "Cancel"));
            Assert.Equal(-2, Call("display_dynamics", new[] { "prompt", "ids", "objects" }, new object[] { "Pressure %[.1f]{0} bar", new[] { Item("PV") }, null }));
            await answer;
        }

        [Fact]
        public async Task TheEditedValueReachesDeviceAndObjectUnlessCancelled()
        {
            // PV is set on the object, not on the online object, and the edit field is expected to
            // show that 1.5.
            Set(m_Device, "PV", 1.5f);
            var answer = UiDriver.Answer(Title, form =>
            {
                Assert.Equal("1.5", UiDriver.Field(form, "var_PDM_Edit_float").Text);
                UiDriver.Field(form, "var_PDM_Edit_float").Text = "6.5";
                UiDriver.Click(form, "OK");
            });
            Assert.Equal(0, Call("get_dev_var_value", new[] { "prompt", "device_var" }, new object[] { "New value?", "PV" }));
            await answer;
            // OK writes the typed 6.5 to both the object and its online counterpart.
            Assert.Equal(6.5f, Get(m_Device, "PV"));
            Assert.Equal(6.5f, Get(Online(m_Device), "PV"));

            answer = UiDriver.Answer(Title, form =>
            {
                UiDriver.Field(form, "var_PDM_Edit_double").Text = "0.9";
                UiDriver.Click(form, "Cancel");
            });
            // edit_device_value takes the variable as an array of item handles under "var", and
            // Damping's field is of double type. After Cancel the result is -2 and neither side
            // moves from 0.0.
            Assert.Equal(-2, Call("edit_device_value", new[] { "prompt", "var" }, new object[] { "Damping?", new[] { Item("Damping") } }));
            await answer;
            Assert.Equal(0.0, Get(m_Device, "Damping"));
            Assert.Equal(0.0, Get(Online(m_Device), "Damping"));
        }
    }
}
