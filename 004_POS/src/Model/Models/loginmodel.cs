/*
 * Bindable state with user, password, tips, message, focus, save and version fields. Each of these
 * setters stores the value and then raises PropertyChanged through ObservableObject, so a bound
 * view updates on every assignment, even an unchanged one.
 */
using GalaSoft.MvvmLight;

namespace POS.Model.Models
{
    public class LoginModel : ObservableObject
    {
        private string _tips;
        public string tips
        {
            get { return _tips; }
            set { _tips = value; RaisePropertyChanged(() => tips); }
        }
        private string _user;
        public string user
        {
            get { return _user; }
            set { _user = value; RaisePropertyChanged(() => user); }
        }
        /// <summary>
        /// Raising this on every set, even with the same value, lets a binding be pushed again by
        /// assigning true twice.
        /// </summary>
        private bool _isFocus;
        public bool isFocus
        {
            get { return _isFocus; }
            set { _isFocus = value; RaisePropertyChanged(() => isFocus); }
        }
        private string _password;
        public string password
        {
            get { return _password; }
            set { _password = value; RaisePropertyChanged(() => password); }
        }
        private bool _save;
        public bool save
        {
            get { return _save; }
            set { _save = value; RaisePropertyChanged(() => save); }
        }
        /// <summary>
        /// Nothing here limits the value to 0 through 1; whatever double is assigned is stored and
        /// sent to bindings as given.
        /// </summary>
        private double _borderOpacity;
        public double borderOpacity
        {
            get { return _borderOpacity; }
            set { _borderOpacity = value; RaisePropertyChanged(() => borderOpacity); }
        }
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; RaisePropertyChanged(() => msg); }
        }
        /// <summary>
        /// An auto-property, unlike the rest, so changing loginState notifies no bound view.
        /// </summary>
        public bool loginState { get; set; }
        private string _version;
        public string Version
        {
            get { return _version; }
            set { _version = value; RaisePropertyChanged(() => Version); }
        }
    }
}
