/*
 * Drives the autosampler options page against an in-memory SDT instrument whose controller and
 * autosampler nodes raise PropertyChanged on every set. xUnit creates a new class instance for
 * each test, so each test starts from a fresh connected instrument with its autosampler online.
 * The first test checks that the page shows the stored settings, is enabled only while the
 * autosampler is online and the controller is idle, follows node changes, and applies a change
 * raised on another thread on its own thread. The second checks that saving writes only options
 * that changed and that an unsaved choice survives the page being hidden and shown.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalroVex.InstrumentMercurySdt;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.Mercury.SDTUI.Options;
using Xunit;

// The instrument stand-in and the host's app object are shared statics and Windows Forms wants
// one thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalroVex.Mercury.SDTUI.Tests
{
    public class AutoSamplerOptionsTests
    {
        private readonly SDTInstrument _sdt = new SDTInstrument { IsConnected = true };

        public AutoSamplerOptionsTests()
        {
            _sdt.AutoSampler.IsOnline = true;
        }

        private static CheckBox Box(Control page, string name)
        {
            // Looks the box up by control Name; an unknown name gives null, and reading Checked on
            // it then throws.
            return (CheckBox)page.Controls[name];
        }

        [Fact]
        public void ShowsTheStoredSettingsAndIsEnabledOnlyWhileOnlineAndIdle()
        {
            _sdt.Cortex.UnloadPansEndOfSequence = true;
            using (var page = new SdtAutoSamplerOptions(new TriosMercurySdtInstrument(_sdt)))
            {
                page.Visible = false;
                // Hiding and showing the page runs whatever it does on a visibility change before
                // the checks.
                page.Visible = true;
                Assert.False(Box(page, "chkEnableAutosamplerLid").Checked);
                Assert.True(Box(page, "chkUnloadPans").Checked);
                Assert.True(page.Enabled);

                // Every check box has its text and lies under no other control.
                foreach (var box in page.Controls.OfType<CheckBox>())
                {
                    Assert.NotEmpty(box.Text);
                    // In WinForms, controls earlier in the collection sit above later ones, so
                    // TakeWhile keeps exactly those that could cover this box.
                    Assert.DoesNotContain(page.Controls.Cast<Control>().TakeWhile(c => c != box), c => c.Visible && c.Bounds.IntersectsWith(box.Bounds));
                }

                // Each node change reaches the page through PropertyChanged alone; no save or
                // reload is involved.
                _sdt.AutoSampler.IsOnline = false;
                Assert.False(page.Enabled);
                _sdt.AutoSampler.IsOnline = true;
                _sdt.Cortex.InstrumentIsBusy = true;
                Assert.False(page.Enabled);
                _sdt.Cortex.InstrumentIsBusy = false;
                Assert.True(page.Enabled);

                _sdt.Cortex.UnloadPansEndOfSequence = false;
                Assert.False(Box(page, "chkUnloadPans").Checked);

                // A change raised off the UI thread reaches the box on the thread that owns it.
                page.CreateControl();
                int boxThread = 0;
                Box(page, "chkUnloadPans").CheckedChanged += (sender, e) => boxThread = Thread.CurrentThread.ManagedThreadId;
                var cortexThread = new Thread(() => _sdt.Cortex.UnloadPansEndOfSequence = true);
                cortexThread.Start();
                cortexThread.Join();
                // Runs the queued window messages, so a change posted from the other thread is
                // applied before the assertions.
                Application.DoEvents();
                Assert.True(Box(page, "chkUnloadPans").Checked);
                // The handler recorded the thread it ran on; matching the test thread shows the
                // update was moved onto the UI thread.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, boxThread);
            }
        }

        [Fact]
        public void SaveWritesOnlyTheChangedOptions()
        {
            _sdt.AutoSampler.IsEnabled = true;
            int autoSamplerWrites = 0;
            // Because the setter raises on every set, this counts each write of IsEnabled,
            // including writes of an unchanged value.
            _sdt.AutoSampler.PropertyChanged += (sender, e) => autoSamplerWrites += e.PropertyName == "IsEnabled" ? 1 : 0;
            using (var page = new SdtAutoSamplerOptions(new TriosMercurySdtInstrument(_sdt)))
            {
                Box(page, "chkUnloadPans").Checked = true;
                // Ticking a box changes nothing on the instrument until the page is saved.
                Assert.False(_sdt.Cortex.UnloadPansEndOfSequence);

                Assert.True(page.SaveDataChanges(true));
                Assert.True(_sdt.Cortex.UnloadPansEndOfSequence);
                // IsEnabled was already true and its box was left as shown, so saving must not
                // write it.
                Assert.Equal(0, autoSamplerWrites);

                // The user's choice outlives the page being hidden and shown again before saving.
                Box(page, "chkEnableAutosamplerLid").Checked = false;
                page.Visible = false;
                page.Visible = true;
                page.SaveDataChanges(true);
                Assert.False(_sdt.AutoSampler.IsEnabled);
            }
        }
    }
}
