/*
 * Accepts an activation code, checks its shape and stores it. The OK command is disabled while the
 * code is empty. On execution the code is decrypted and split, then written to the INI file, and
 * the process exits once the write succeeds.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.Models;
using POS.ViewModel.Mapping;
using System;
using System.Windows;

namespace POS.ViewModel
{
    public class validTimeViewModel : ViewModelBase
    {
        private validTimeModel _validTime;
        private RelayCommand okCmd;
        public validTimeViewModel()
        {
            _validTime = new validTimeModel();
        }

        public validTimeModel validTime
        {
            get { return _validTime; }
            set
            {
                _validTime = value;
                RaisePropertyChanged(() => validTime);
            }
        }

        /// <summary>
        /// While the field is unset, each read builds a new command whose enabled state comes from
        /// CanExcuteOK.
        /// </summary>
        public RelayCommand OKCmd
        {
            get
            {
                if (okCmd == null)
                {
                    return new RelayCommand(() => { this.ExcuteOK(); }, this.CanExcuteOK);
                }
                return okCmd;
            }
            set
            {
                okCmd = value;
            }
        }

        public void ExcuteOK()
        {
            // The decrypted text must split on '&' into exactly three parts: "a&b&c" passes, while
            // "a&b" or "a&b&c&d" shows the invalid-code message and writes nothing.
            if (MD5s.Decrypt(validTime.activationCode).Split('&').Length != 3)
            {
                MessageBox.Show("无效的激活码");
                return;
            }
            else
            {
                // The code as entered, not its decrypted form, is stored under VAILD_TIME.
                if (INI.Write("VAILD_TIME", validTime.activationCode, null))
                {
                    // Ends the process right after a successful write, with the current ExitCode.
                    System.Environment.Exit(System.Environment.ExitCode);
                }
                else
                {
                    MessageBox.Show("写入失败，请重试");
                }
            }
        }
        public bool CanExcuteOK()
        {
            if (string.IsNullOrEmpty(validTime.activationCode))
            {
                return false;
            }
            return true;
        }
    }
}
