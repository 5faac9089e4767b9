/*
 * Hosts a heat capacity calibration view model that the constructor creates from an application
 * document and assigns before InitializeComponent loads the XAML. Each later assignment of
 * ViewModel raises PropertyChanged so observers can pick up the new instance.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatCapacity;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatCapacity
{
    /// <summary>
    /// Interaction logic for HeatCpCalView.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    public partial class HeatCpCalView : UserControl, INotifyPropertyChanged
    {
        private HeatCpCalViewModel _viewModel;

        public HeatCpCalViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }

            set
            {
                _viewModel = value;
                // The string must match the property name exactly, or listeners filtering by name
                // will not see the change.
                OnPropertyChanged("ViewModel");
            }
        }

        public HeatCpCalView(IAppDoc doc)
        {
            ViewModel = new HeatCpCalViewModel(doc);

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
            PropertyChangedEventHandler thePropertyChangedEvent = PropertyChanged;

            // When no handlers are attached the notification is simply dropped, and no event
            // arguments are allocated.
            if (thePropertyChangedEvent != null)
            {
                thePropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
