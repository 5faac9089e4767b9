/*
 * Hosts a baseline calibration view model built from an application document, creating it in the
 * constructor before the XAML markup is loaded. Assigning the ViewModel property notifies
 * PropertyChanged listeners, so anything observing it picks up a replacement instance.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.BaselineCal;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.BaselineCal
{
    /// <summary>
    /// Interaction logic for SdtBaselineCalView.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    public partial class SdtBaselineCalView : UserControl, INotifyPropertyChanged
    {
        private SdtBaselineCalViewModel _viewModel;

        public SdtBaselineCalViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }

            set
            {
                _viewModel = value;
                // Raised on every assignment, including one that stores the same instance or null,
                // since no comparison is made.
                OnPropertyChanged("ViewModel");
            }
        }

        public SdtBaselineCalView(IAppDoc doc)
        {
            ViewModel = new SdtBaselineCalViewModel(doc);

            // Initialize the viewmodel first, then the xaml file
            InitializeComponent();
        }
        /// <summary>
        /// This is the PropertyChanged Event invoker
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged event 
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list, so a handler unsubscribing in between cannot cause a call on null.
            PropertyChangedEventHandler thePropertyChangedEvent = PropertyChanged;

            if (thePropertyChangedEvent != null)
            {
                thePropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
