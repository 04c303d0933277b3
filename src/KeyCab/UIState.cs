/*
 * Holds one login-enabled flag and raises PropertyChanged on every assignment, so anything bound
 * to it can refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quarolix.KeyCab
{
    class UIState : INotifyPropertyChanged
    {
        private bool _LoginEnabled = false;
        public bool LoginEnabled
        {
            get { return _LoginEnabled; }
            // The event fires even when the new value equals the old one.
            set { _LoginEnabled = value; NotifyPropertyChanged(); }
        }

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a call from the LoginEnabled
        /// setter reports "LoginEnabled".
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
