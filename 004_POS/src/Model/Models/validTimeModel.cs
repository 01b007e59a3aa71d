/*
 * Holds an activation code and a message string as two bindable properties, each raising
 * PropertyChanged through MVVM Light when set.
 */
using GalaSoft.MvvmLight;
namespace POS.Model.Models
{
    public class validTimeModel : ObservableObject
    {

        private string _activationCode;

        public string activationCode
        {
            get { return _activationCode; }
            set { _activationCode = value; RaisePropertyChanged(() => activationCode); }
        }

        private string _msg;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; RaisePropertyChanged(() => msg); }
        }

    }
}
