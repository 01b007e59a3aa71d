/*
 * An observable collection registered with WPF binding for cross-thread use, so items can change
 * off the UI thread while bound views take the same lock.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace POS.ViewModel.Extend
{
    public class ThreadSafeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Static, so every instance with the same T shares this one lock.
        /// </summary>
        private static object syncLock = new object();

        public ThreadSafeCollection() : base()
        {
            BindingOperations.EnableCollectionSynchronization(this, syncLock);
        }

        public ThreadSafeCollection(IEnumerable<T> list) : base(list)
        {
            BindingOperations.EnableCollectionSynchronization(this, syncLock);
        }
    }
}
