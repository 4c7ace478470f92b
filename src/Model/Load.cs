using System.Threading;
using System.Threading.Tasks;

namespace Send2Phone.Model
{
    // Load holds Information about current Upload and Downloads
    public interface Load
    {
        string id { get; set; }
        /// <summary>
        /// Cancelling this source is how a running transfer is stopped.
        /// </summary>
        CancellationTokenSource ct { get; set; }
        System.Threading.Tasks.Task TransmitFile();
    }
}
