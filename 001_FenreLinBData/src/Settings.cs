/*
 * Declares an abstract settings base whose subclasses must supply copy and edit operations, plus a
 * delegate type taking a channel index.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace FenreLin.BData
{
    public delegate void ChannelOverrunHandler(int chIndex);

    public abstract class Settings
    {
        public abstract FenreLin.BData.Settings CreateCopy();
        public abstract FenreLin.BData.Settings Edit();
    }
}
