/*
 * Tests the link to the display device: ADBHelper is checked against a device folder under
 * Assets/ADB whose files show forwards, pushed files and versions, and ADBFileHelper's frames are
 * caught by a fake screen on the configured server port. The fake screen starts on first use,
 * serves for the rest of the process and answers each frame with Screen.Answer, so a test sets the
 * answer before sending. Frames only go out while SystemSettingModel.IsConnection is true.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class ScreenLinkTests
{
    /// <summary>
    /// Moving this folder away makes the device look unplugged.
    /// </summary>
    private static readonly string Device = Path.Combine(System.Windows.Forms.Application.StartupPath, "Assets", "ADB", "device");

    [Fact]
    public void AdbFindsTheDeviceForwardsThePortsPushesAndReadsVersions()
    {
        Assert.True(ADBHelper.ConnectDevice());
        Assert.Contains("tcp:" + XmlHelper.GetServerPort() + " tcp:" + XmlHelper.GetClientPort(), File.ReadAllText(Path.Combine(Device, "forward")));

        string file = Path.Combine(Path.GetTempPath(), "pushed " + Guid.NewGuid() + ".png");
        File.WriteAllText(file, "picture");
        ADBHelper.PushFile(file, Path.GetFileName(file));
        // The pushed file, whose name holds a space, lands under storage/emulated/0 with its own
        // name.
        Assert.Equal("picture", File.ReadAllText(Path.Combine(Device, "storage", "emulated", "0", Path.GetFileName(file))));
        File.Delete(file);

        Assert.Equal("37", ADBHelper.Get_TerminalVersion());
        Assert.Equal("V1.2", ADBHelper.Get_OTAVersion());
        Assert.True(ADBHelper.ReBootDevice());

        Directory.Move(Device, Device + ".unplugged");
        try
        {
            Assert.False(ADBHelper.ConnectDevice());
            Assert.False(ADBHelper.ReBootDevice());
        }
        finally
        {
            Directory.Move(Device + ".unplugged", Device);
        }
    }

    /// <summary>The screen's end of the forwarded port: keeps each frame and answers it with 8 bytes.</summary>
    private static class Screen
    {
        public static readonly BlockingCollection<byte[]> Frames = new BlockingCollection<byte[]>();
        public static byte[] Answer;
        /// <summary>
        /// Volatile because the test thread sets it and the listener thread reads it; it closes the
        /// connection after one answered frame and resets itself.
        /// </summary>
        public static volatile bool HangUp;

        /// <summary>
        /// Runs once, at the first use of Screen; the background thread serves one connection at a
        /// time forever without keeping the process alive.
        /// </summary>
        static Screen()
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(XmlHelper.GetServerPort()));
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    using (Socket socket = listener.AcceptSocket())
                    {
                        var buffer = new byte[256];
                        int n;
                        while ((n = socket.Receive(buffer)) > 0)
                        {
                            Frames.Add(buffer.Take(n).ToArray());
                            socket.Send(Answer);
                            if (HangUp)
                            {
                                HangUp = false;
                                break;
                            }
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Waits up to 5 s, then checks the last byte against DataHandle.CheckSum of the bytes
        /// before it, and bytes 2–3 as the length less 4: AA F5 04 00 01 30 01 plus its checksum is
        /// 8 bytes, length 4.
        /// </summary>
        public static byte[] Next()
        {
            byte[] frame;
            Assert.True(Frames.TryTake(out frame, 5000), "no frame reached the screen");
            Assert.Equal(DataHandle.CheckSum(frame, frame.Length - 1), frame[frame.Length - 1]);
            Assert.Equal(frame.Length - 4, BitConverter.ToUInt16(frame, 2));
            return frame;
        }

        public static void NothingSent()
        {
            byte[] frame;
            Assert.False(Frames.TryTake(out frame, 300), "a frame reached the screen");
        }
    }

    /// <summary>
    /// The name's bytes padded with zeros to a 32-byte field; padding counts characters, so it fits
    /// ASCII names only.
    /// </summary>
    private static byte[] Name32(string name) => Encoding.UTF8.GetBytes(name).Concat(new byte[32 - name.Length]).ToArray();

    [Fact]
    public void FramesReachTheScreenWithTheirChecksum()
    {
        Screen.Answer = new byte[8];
        CommLib.SystemSettingModel.IsConnection = true;
        try
        {
            ADBFileHelper.Set_Language(1);
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x04, 0x00, 0x01, 0x30, 0x01 }, Screen.Next().Take(7));

            ADBFileHelper.Set_ImageVideoOrDelete(0, "a.png");
            // Header, 32-byte name and checksum make 39 bytes, so the length field reads 0x23 =
            // 35.
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x23, 0x00, 0x01, 0x1F }.Concat(Name32("a.png")), Screen.Next().Take(38));

            ADBFileHelper.Set_BackgroundImage(1, 5, 300, "%", "a.png");
            // 300 goes as 2C 01, little-endian; 12 bytes, the name and the checksum make 45,
            // length 0x29 = 41.
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x29, 0x00, 0x02, 0x22, 0x05, 0x2C, 0x01, (byte)'%', 0, 0 }.Concat(Name32("a.png")), Screen.Next().Take(44));

            long now = CommFuns.GetDateTimeForMilliseconds();
            // An answer starting with '0' makes SetDateTime report true, one starting with '1'
            // false.
            Screen.Answer = Encoding.UTF8.GetBytes("0\0\0\0\0\0\0\0");
            Assert.True(ADBFileHelper.SetDateTime(now));
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x0B, 0x00, 0x01, 0x36 }.Concat(BitConverter.GetBytes(now)), Screen.Next().Take(14));
            Screen.Answer = Encoding.UTF8.GetBytes("1\0\0\0\0\0\0\0");
            Assert.False(ADBFileHelper.SetDateTime(now));
            // Drains the failed call's frame so the next Next sees the following one.
            Screen.Next();

            // the screen hangs up: the frames lost meanwhile bring the link back
            Screen.HangUp = true;
            ADBFileHelper.Set_Language(1);
            Screen.Next();
            byte[] frame = null;
            // Up to five sends, each given 300 ms; the test passes as soon as one reaches the
            // screen.
            for (int i = 0; i < 5 && frame == null; i++)
            {
                ADBFileHelper.Set_Language(1);
                Screen.Frames.TryTake(out frame, 300, TestContext.Current.CancellationToken);
            }
            Assert.NotNull(frame);

            ADBFileHelper.Set_Brightness(128);
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x05, 0x00, 0x01, 0x07, 0x00, 128 }, Screen.Next().Take(8));
            ADBFileHelper.DisplayDateTime(1);
            Assert.Equal(new byte[] { 0xAA, 0xF5, 0x04, 0x00, 0x01, 0x37, 0x01 }, Screen.Next().Take(7));

            // A 33-character name doesn't fit the 32-byte field, and no frame is sent.
            ADBFileHelper.Set_ImageVideoOrDelete(0, new string('a', 29) + ".png");
            Screen.NothingSent();

            // With the connection flag off, nothing goes out and SetDateTime returns false.
            CommLib.SystemSettingModel.IsConnection = false;
            ADBFileHelper.Set_Language(0);
            Assert.False(ADBFileHelper.SetDateTime(now));
            Screen.NothingSent();
        }
        finally
        {
            CommLib.SystemSettingModel.IsConnection = false;
        }
    }

    [Fact]
    public void ALinkClosedWhileWaitingForTheScreenLeavesTheProgramRunning()
    {
        // Port 0 takes any free port; the receive loop starts on a socket then closed under it,
        // and the test passes if the program survives the half second that follows.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.Connect(listener.LocalEndpoint);
        ADBFileHelper.AsynRecive(socket);
        socket.Close();
        Thread.Sleep(500);
        listener.Stop();
    }
}
