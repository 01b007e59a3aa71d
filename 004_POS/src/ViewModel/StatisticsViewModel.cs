/*
 * Holds the relative XAML path of the page shown inside the statistics view and switches it when
 * the jump command runs with a new path. It starts on the survey page, and each change raises a
 * property notification.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace POS.ViewModel
{
    public class StatisticsViewModel : ViewModelBase
    {
        private string _pageContext;
        private RelayCommand<string> jumpCmd;
        public StatisticsViewModel()
        {
            pageContext = "StatisticsSubPage/Survey.xaml";
        }

        public string pageContext
        {
            get { return _pageContext; }
            set
            {
                _pageContext = value;
                RaisePropertyChanged(() => pageContext);
            }
        }

        /// <summary>
        /// Reading the getter while the field is unset also sets pageContext back to the survey
        /// path and raises its notification, then returns a new command that passes its string
        /// argument to ExcuteJump.
        /// </summary>
        public RelayCommand<string> JumpCmd
        {
            get
            {
                if (jumpCmd == null)
                {
                    pageContext = "StatisticsSubPage/Survey.xaml";
                    return new RelayCommand<string>((string p) => { this.ExcuteJump(p); });
                }
                return jumpCmd;
            }
            set
            {
                jumpCmd = value;
            }
        }
        public void ExcuteJump(string path)
        {
            pageContext = path;
        }

    }
}
