using System.Collections.Generic;
using System.Threading;
using POS.ViewModel.BLL;
using POS.ViewModel.Extend;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules of the POS that its jobs rest on and that run without WPF.
    /// </summary>
    public class PosRuleTests
    {
        /// <summary>
        /// The card jobs turn chip ids and block contents from hex text into the bytes they
        /// connect with and write: high digit first, either case, an odd length padded in front.
        /// </summary>
        [Fact]
        public void CardHexTextBecomesTheBytesWritten()
        {
            WriteCard writeCard = new WriteCard();
            // ProductionCard: meter 26 is written to block 9 as "00001a64".
            Assert.Equal(new byte[] { 0x00, 0x00, 0x1A, 0x64 }, writeCard.StringToByteArrayFastest("00001a64"));
            // A chip id as the RFID inventory formats it (upper case) is the connect password.
            Assert.Equal(new byte[] { 0xE0, 0x04, 0x01, 0x50, 0x8B, 0x3C, 0xA2, 0xF1 }, writeCard.StringToByteArrayFastest("E00401508B3CA2F1"));
            Assert.Equal(new byte[] { 0x0A, 0xBC }, writeCard.StringToByteArrayFastest("abc"));
        }

        /// <summary>
        /// A change made off the creator's thread is raised on the creator's context before the
        /// list changes again, so a bound view reads the list as the change left it.
        /// </summary>
        [Fact]
        public void AsyncCollectionRaisesEachChangeBeforeTheNext()
        {
            SynchronizationContext test = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            AsyncObservableCollection<int> list = new AsyncObservableCollection<int>();
            SynchronizationContext.SetSynchronizationContext(test);
            List<int> seen = new List<int>();
            list.CollectionChanged += (sender, e) => { lock (seen) seen.Add(list[e.NewStartingIndex]); };

            list.Add(1);
            list.Insert(0, 2);
            Assert.True(SpinWait.SpinUntil(() => { lock (seen) return seen.Count == 2; }, 5000));
            Assert.Equal(new[] { 1, 2 }, seen);
        }
    }
}
