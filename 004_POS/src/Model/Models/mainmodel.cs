/*
 * Bindable state with clock text, user, page text, status flags, and loading and progress
 * indicators. Most members store the value and then raise PropertyChanged through ObservableObject
 * on every assignment, so bound views refresh.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace POS.Model.Models
{
    public class MainModel : ObservableObject
    {
        private string _time;
        public string time
        {
            get { return _time; }
            set { _time = value;RaisePropertyChanged(() => time); }
        }
        /// <summary>
        /// dateTime and dateOld are auto-properties, so setting them notifies no view; nothing here
        /// keeps them consistent with each other or with time.
        /// </summary>
        public string dateTime { get; set; }
        public DateTime dateOld { get; set; }
        private string _FPS;
        public string FPS
        {
            get { return _FPS; }
            set { _FPS = value; RaisePropertyChanged(() => FPS); }
        }
        private string _user;
        public string user
        {
            get { return _user; }
            set { _user = value;RaisePropertyChanged(() =>user); }
        }
        /// <summary>
        /// The initializer makes loading start as Collapsed.
        /// </summary>
        private Visibility _loading = Visibility.Collapsed;
        public Visibility loading
        {
            get { return _loading; }
            set
            {
                _loading = value;
                RaisePropertyChanged(() => loading);
            }
        }
        private string _pageContext;
        public string pageContext
        {
            get { return _pageContext; }
            set { _pageContext = value; RaisePropertyChanged(() => pageContext); }
        }
        private bool _upload;
        public bool upload
        {
            get { return _upload; }
            set { _upload = value; RaisePropertyChanged(() => upload); }
        }
        private bool _networkState;
        public bool networkState
        {
            get { return _networkState; }
            set { _networkState = value; RaisePropertyChanged(() => networkState); }
        }
        private bool _signal;
        public bool signal
        {
            get { return _signal; }
            set { _signal = value; RaisePropertyChanged(() => signal); }
        }
        private bool _D8;
        public bool D8
        {
            get { return _D8; }
            set { _D8 = value; RaisePropertyChanged(() => D8); }
        }
        /// <summary>
        /// No range check: any double assigned, including values outside the bar's range, is stored
        /// and passed to bindings as given.
        /// </summary>
        private double _progressValue;
        public double progressValue
        {
            get { return _progressValue; }
            set { _progressValue = value; RaisePropertyChanged(() => progressValue); }
        }
        private string _progressTips;
        public string progressTips
        {
            get { return _progressTips; }
            set { _progressTips = value; RaisePropertyChanged(() => progressTips); }
        }
        /// <summary>
        /// No initializer, so progressLoading starts at default(Visibility), which is Visible (0),
        /// unlike loading, which starts Collapsed.
        /// </summary>
        private Visibility _progressLoading;
        public Visibility progressLoading
        {
            get { return _progressLoading; }
            set { _progressLoading = value; RaisePropertyChanged(() => progressLoading); }
        }
        /// <summary>
        /// An auto-property, so setting Total raises no PropertyChanged and bound views keep
        /// showing the old value until something else refreshes them.
        /// </summary>
        public double Total { get; set; }
    }
}
