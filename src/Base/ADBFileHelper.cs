using MiteRex.CommLibs;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;


namespace MiteRex.Base
{
    public class ADBFileHelper
    {
        /// <summary>
        /// Evaluated once at type initialization, so later changes to the configured port are not
        /// picked up by this class.
        /// </summary>
        public static int port = Convert.ToInt32(XmlHelper.GetServerPort());
        /// <summary>
        /// Shared by sendData, sendOperationData and sendOperationData_bak; each of them may close
        /// it and assign a new Socket after a failed connect, so code should read this field afresh
        /// rather than keep a reference to an earlier instance.
        /// </summary>
        public static Socket _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        /// <summary>
        /// Counts NotConnected errors seen by sendOperationData while shutting down after a failed
        /// connect; on the fourth one it clears the connection flag and goes back to 0.
        /// </summary>
        public static int ErrCount = 0;

        /// <summary>
        /// 用于发送版本号 和 OTA操作的指令
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>

        public static byte[] sendData(byte[] cmd)
        {
            // The caller always gets this 8-byte buffer back; it stays all zeros if connecting,
            // sending or receiving fails, and only the first bytes are filled if fewer than 8
            // arrive.
            byte[] response = new byte[8];
            try
            {
                // Connect throws on failure, which jumps to the catch below; on success Connected
                // turns true and the loop ends.
                while (!_sock.Connected)
                {
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception)
            {
                // The failed socket is replaced so the next call starts with a new one; execution
                // still continues to the send below on the fresh, unconnected socket, and whatever
                // it throws is handled by the second catch.
                try
                {
                    if (_sock.Connected)
                        _sock.Shutdown(SocketShutdown.Both);
                    _sock.Close();
                    _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // Set before every exchange; a receive that waits longer than 3000 ms throws into
                // the catch below and the reply stays zeroed.
                _sock.ReceiveTimeout = 3000;
                _sock.Send(cmd);
                
                // Reads up to 8 bytes, as many as are available when data arrives, into the reply
                // buffer.
                _sock.Receive(response);

                // Both lines print only after a successful receive, so a failed exchange leaves
                // nothing on the console.
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][接收] ") + DataHandle.ByteArrayToHexString(response));

            }
            catch (Exception ex)
            {
                // SocketException derives from Win32Exception, so socket errors match here either
                // directly or as the inner exception. NotConnected and ConnectionAborted codes are
                // dropped silently, other Win32 errors are logged with the stack trace, and
                // exceptions outside the Win32Exception family are not logged at all.
                var winEx = ex as System.ComponentModel.Win32Exception;
                if (winEx == null) winEx = ex.InnerException as System.ComponentModel.Win32Exception;
                if (winEx != null)
                {
                    int errorCode = winEx.ErrorCode;
                    if (errorCode != (int)SocketError.NotConnected && errorCode != (int)SocketError.ConnectionAborted)
                        LogHelper.Error("设备连接发送错误：" + ex.StackTrace);
                }
            }
            return response;
        }

        /// <summary>
        /// Keeps one asynchronous 8-byte read outstanding on the given socket: each completion that
        /// returns data starts the next read with a new buffer, a completion of 0 bytes (peer
        /// closed) ends the chain, and errors from starting or completing a read are logged at info
        /// level. The received bytes are not examined here.
        /// </summary>
        public static void AsynRecive(Socket socket)
        {
            byte[] bytes = new byte[8];
            try
            {
                socket.BeginReceive(bytes, 0, bytes.Length, SocketFlags.None, asyncResult =>
                {
                    try
                    {
                        if (socket.EndReceive(asyncResult) > 0)
                            AsynRecive(socket);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info("接收设备数据异常：" + ex.Message);
                    }
                }, null);
            }
            catch (Exception ex)
            {
                LogHelper.Info("接收设备数据异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 硬件相关指令
        /// </summary>
        /// <param name="cmd"></param>

        public static byte[] sendOperationData(byte[] cmd)
        {
            // While App.StopSend21 is set nothing is sent and the caller gets null instead of a
            // buffer, so callers must handle both null and the 8-byte result.
            if (App.StopSend21)
                return null;
            // Pre-filled with 0xDE; any byte the device does not overwrite keeps that value, and
            // the buffer comes back unchanged when connecting or receiving fails.
            byte[] bytes = new byte[] { 0xDE, 0xDE, 0xDE, 0xDE, 0xDE, 0xDE, 0xDE, 0xDE };

            try
            {
                // Unlike sendData, Connect is tried only once per call.
                if ( !_sock.Connected)
                {
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception)
            {
                // After a failed connect the socket is shut down. A NotConnected SocketException
                // from that counts toward ErrCount; on the fourth such error (1, 2, 3, then 4 > 3)
                // IsConnection is cleared and the counter restarts at 0. That path returns the
                // 0xDE buffer at once, while every other outcome falls through to the send below.
                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ADBFileHelper.sendOperationData:下发21指令出错debug:" + ex.Message, ex);
                    if ((ex as SocketException)?.SocketErrorCode == SocketError.NotConnected)
                    {
                        ErrCount++;
                        if(ErrCount > 3)
                        {
                            CommLib.SystemSettingModel.IsConnection = false;
                            ErrCount = 0;
                        }
                        return bytes;
                    }
                }
                finally
                {
                    // Runs on every exit from the try, the early return above included, so a
                    // failed connect always leaves _sock as a new unconnected socket for the next
                    // call.
                    _sock.Close();
                    _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
            }
            try
            {
                // Same 3-second receive limit as sendData; on timeout the error is logged and the
                // 0xDE buffer is returned, and if fewer than 8 bytes arrive the remaining
                // positions keep 0xDE.
                _sock.ReceiveTimeout = 3000;
                _sock.Send(cmd);
                _sock.Receive(bytes);
                // Only the outgoing frame is printed; the reply is returned without console
                // output.
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));
            }
            catch (Exception ex)
            {
                LogHelper.Error("发生21指令出错:" + ex.Message, ex);
            }

            return bytes;

        }

        /// <summary>
        /// Send-only variant: same connect-or-replace handling as sendData but with no receive, no
        /// timeout and no return value; exceptions thrown while closing the failed socket reach the
        /// caller.
        /// </summary>
        public static void sendOperationData_bak(byte[] cmd)
        {
            try
            {
                if (!_sock.Connected)
                {
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception)
            {
                if (_sock.Connected)
                    _sock.Shutdown(SocketShutdown.Both);
                _sock.Close();
                _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            try
            {
                _sock.Send(cmd);
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));
            }
            catch (Exception ex)
            {
                LogHelper.Error("发生21指令出错:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Returns number + 1. Callers cast the result to byte, which keeps only the low 8 bits, so
        /// number 0 gives sequence 1 and number 255 gives 256, which is sent as 0.
        /// </summary>
        private static int GetserialNumber(int number)
        {
            int Num = number + 1;
            if (number >= 0x10000)
            {
                number = 0;
            }
            return Num;
        }


        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="brightness"></param>

        public static void Set_Brightness(int brightness)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // Length 5 counts the bytes after the length field: sequence, opcode, operation,
            // brightness and checksum, giving a 9-byte frame.
            list.AddRange(BitConverter.GetBytes((UInt16)0x05));//长度
            // GetserialNumber(0) returns 1, so each frame built this way carries sequence byte 1.
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x07);//操作码
            list.Add((byte)0x00);//操作 0关闭 1打开
            // The cast keeps only the low 8 bits, e.g. 300 is sent as 44.
            list.Add((byte)brightness);//亮度
            // The checksum covers every byte already in the list, header and length included, and
            // must be added last; anything appended after it would not be covered.
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// 下发数据
        /// </summary>
        /// <param name="number"></param>
        /// <param name="surfaceTemperature"></param>
        /// <param name="CoreTemperature"></param>
        /// <param name="packageTemperature"></param>
        /// <param name="voltage"></param>
        /// <param name="CpuPower"></param>
        /// <param name="CPUUsage"></param>
        /// <param name="cpuSpeed"></param>
        /// <param name="MemoryUsage"></param>
        /// <param name="gpuTemp"></param>
        /// <param name="gpuLoadrate"></param>
        /// <param name="gpuFrequency"></param>
        /// <param name="speed"></param>
        public static byte[] Set_FanData(int number, int surfaceTemperature, int CoreTemperature, int packageTemperature, int voltage, int CpuPower, int CPUUsage, int cpuSpeed, int MemoryUsage,
            int gpuTemp, int gpuLoadrate, int gpuFrequency, int speed)
        {
                
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x26));//长度
            // The sequence comes from the caller, e.g. number 10 is sent as 11.
            list.Add((byte)GetserialNumber(number));//命令序列 0--65535
            list.Add((byte)0x15);//操作码  15C2传感器数据获取
            // Each UInt16 cast keeps the low 16 bits and BitConverter writes them in host byte
            // order, low byte first on little-endian machines; e.g. 45 becomes 2D 00.
            list.AddRange(BitConverter.GetBytes((UInt16)surfaceTemperature));//CPU表面温度
            list.AddRange(BitConverter.GetBytes((UInt16)CoreTemperature));//CPU内核温度
            list.AddRange(BitConverter.GetBytes((UInt16)packageTemperature));//CPU封装温度

            // Voltage is packed by hand into three bytes, low byte first, so values up to 0xFFFFFF
            // fit; e.g. 1234 (0x0004D2) becomes D2 04 00.
            list.Add((byte)(voltage & 0xFF));//电压-低字节
            list.Add((byte)(voltage >> 8 & 0xFF));//电压
            list.Add((byte)(voltage >> 16 & 0xFF));//电压-高字节
            list.AddRange(BitConverter.GetBytes((UInt16)CpuPower));//Cpu功耗
            list.AddRange(BitConverter.GetBytes((UInt16)CPUUsage));//CUP使用率
            // Memory usage is written before CPU frequency, the reverse of the parameter order.
            list.AddRange(BitConverter.GetBytes((UInt16)MemoryUsage));//内存使用率
            list.AddRange(BitConverter.GetBytes((UInt16)cpuSpeed));//cpu主频频率

            // The network fields and the free-disk field are always zero; only their widths (4, 2,
            // 2, 2 and 2 bytes) are kept in the frame.
            list.AddRange(BitConverter.GetBytes((UInt32)0));//累计网络上传流量
            list.AddRange(BitConverter.GetBytes((UInt16)0));//网络上传速率
            list.AddRange(BitConverter.GetBytes((UInt16)0));//累计网络下载流量
            list.AddRange(BitConverter.GetBytes((UInt16)0));//网络下载速率
            list.AddRange(BitConverter.GetBytes((UInt16)gpuTemp));//GPU温度
            list.AddRange(BitConverter.GetBytes((UInt16)gpuLoadrate));//GPU负载率
            list.AddRange(BitConverter.GetBytes((UInt16)gpuFrequency));//GPU频率
            list.AddRange(BitConverter.GetBytes((UInt16)0));//硬盘空闲空间
            list.AddRange(BitConverter.GetBytes((UInt16)speed));//风扇转速值
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            // Unlike the other builders this does not check IsConnection and goes through
            // sendOperationData, so it returns null while App.StopSend21 is set and the
            // 0xDE-filled buffer on failure.
            return sendOperationData(cmd);
        }

        /// <summary>
        /// 设置背影图像或视频
        /// </summary>
        /// <param name="number"></param>
        /// <param name="FileName"></param>

        public static void Set_ImageVideoOrDelete(int number, string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // 0x23 = 35 bytes: sequence, opcode, the 32-byte file name field and checksum.
            list.AddRange(BitConverter.GetBytes((UInt16)0x23));//长度
            list.Add((byte)GetserialNumber(number));//命令序列 0--65535
            list.Add((byte)0x1F);//操作码
            // The name must fit in 32 UTF-8 bytes; ASCII takes one byte per character and most CJK
            // characters take three, so ten CJK characters (30 bytes) fit, while eleven (33 bytes)
            // make the method return without sending.
            byte[] temp = Encoding.UTF8.GetBytes(FileName);//UTF-8编码
            if (temp.Length <= 32)
            {
                list.AddRange(temp);
                DataHandle.List_Add(list, 0, 32 - temp.Length);//不满位补0
            }
            else
            {
                return;
            }
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }
        /// <summary>
        /// 设置中间部分图像或视频
        /// </summary>
        /// <param name="number"></param>
        /// <param name="type">0=无数据  1=CPU温度 2=CPU使用率 3=CPU频率 4=GPU温度 5=GPU使用率 6=GPU频率 7=芯片组温度</param>
        /// <param name="showData"></param>
        /// <param name="Unit"></param>
        /// <param name="FileName"></param>

        public static void Set_BackgroundImage(int number, int type, int showData, string Unit, string FileName)
        {
            List<byte> list = new List<byte>();

            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // 0x29 = 41 bytes: sequence, opcode, type, 2-byte value, 3-byte unit, 32-byte file
            // name and checksum.
            list.AddRange(BitConverter.GetBytes((UInt16)0x29));//长度
            list.Add((byte)GetserialNumber(number));//命令序列 0--65535
            list.Add((byte)0x22);//操作码

            list.Add((byte)type);//数据类型
            list.AddRange(BitConverter.GetBytes((UInt16)showData));//显示数据（温度或转速）
            // The unit takes a fixed 3 bytes: "%" is 1 byte plus 2 zero bytes, while "℃" and "RPM"
            // are 3 bytes with no padding; a unit longer than 3 bytes is left out entirely rather
            // than cut short.
            byte[] temp1 = Encoding.UTF8.GetBytes(Unit);//UTF-8编码
            if (temp1.Length <= 3)
            {
                list.AddRange(temp1);
                DataHandle.List_Add(list, 0, 3 - temp1.Length);//不满位补0
            }

            byte[] temp = Encoding.UTF8.GetBytes(FileName);//UTF-8编码
            // A file name over 32 bytes ends the method with nothing sent.
            if (temp.Length <= 32)
            {
                list.AddRange(temp);
                DataHandle.List_Add(list, 0, 32 - temp.Length);//不满位补0
            }
            else
            {
                return;
            }

            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            DataHandle.ByteArrayToHexString(cmd);
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }




        /// <summary>
        /// 设置中间部分显示
        /// </summary>
        public static void Set_DisplayData(int number, int angle, List<(int type, int value, string unit)> listData, string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // On top of 38 bytes for the fixed fields, the length grows by 6 per item (type 1 +
            // value 2 + unit 3); two items give 38 + 12 = 50.
            list.AddRange(BitConverter.GetBytes((UInt16)(0x26 + listData.Count * 6)));//长度
            list.Add((byte)GetserialNumber(number));//命令序列 0--65535
            list.Add((byte)0x34);//操作码

            list.Add((byte)listData.Count);//多项数据显示  最多三个
            // The angle here takes two bytes, whereas Set_PictureRotationAngle sends only one.
            list.AddRange(BitConverter.GetBytes((UInt16)angle));//中间内容旋转角度 角度 --- 默认0
            if (listData != null && listData.Count > 0)
            {
                // Items are written in list order, each as type, 16-bit value and 3-byte unit,
                // using the same padding rule as Set_BackgroundImage.
                foreach (var item in listData)
                {
                    int type = item.type;
                    int value = item.value;
                    string unit = item.unit;
                    list.Add((byte)type);//数据类型
                    list.AddRange(BitConverter.GetBytes((UInt16)value));//显示数据（温度或转速）
                    byte[] temp1 = Encoding.UTF8.GetBytes(unit);//UTF-8编码
                    if (temp1.Length <= 3)
                    {
                        list.AddRange(temp1);
                        DataHandle.List_Add(list, 0, 3 - temp1.Length);//不满位补0
                    }
                }
            }

            byte[] temp = Encoding.UTF8.GetBytes(FileName);//UTF-8编码
            if (temp.Length <= 32)
            {
                list.AddRange(temp);
                DataHandle.List_Add(list, 0, 32 - temp.Length);//不满位补0
            }
            else
            {
                return;
            }
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }
        /// <summary>
        /// 图像屏开关屏设置
        /// </summary>
        /// <param name="operation">操作 0为关闭 1为打开</param>

        public static void Set_OpenOrCloseScreen(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // Length 4: sequence, opcode, one operation byte and checksum.
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x24);//操作码
            list.Add((byte)operation);//操作 0关闭 1打开
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// 视频顺序/循环模式
        /// </summary>
        /// <param name="operation"></param>

        public static void Set_VideoLoopMode(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x26);//操作码
            list.Add((byte)operation);//操作 0关闭 1打开
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }


        /// <summary>
        /// 视频随机播放
        /// </summary>
        /// <param name="operation"></param>

        public static void Set_VideoRandomMode(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x27);//操作码
            list.Add((byte)operation);//操作
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// 获取终端固件版本
        /// </summary>

        public static byte[] Get_TerminalVersion()
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x2E);//操作码
            // A single zero data byte keeps the frame at length 4.
            list.Add((byte)0);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            // Returns null without sending when disconnected; a failed exchange instead yields
            // sendData's 8-byte buffer, zeroed where nothing was received.
            if (CommLib.SystemSettingModel.IsConnection)
                return sendData(cmd);
            return null;
        }

        /// <summary>
        /// 获取终端环境噪声
        /// </summary>

        public static byte[] Get_TerminalEnvironmentalNoise()
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x2F);//操作码
            list.Add((byte)0);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            // Same result rules as Get_TerminalVersion: null when disconnected, otherwise the
            // 8-byte reply buffer.
            if (CommLib.SystemSettingModel.IsConnection)
                return sendData(cmd);
            return null;
        }



        /// <summary>
        /// 中间背景图片旋转角度
        /// </summary>
        /// <param name="angle"></param>

        public static void Set_PictureRotationAngle(int angle)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x32);//操作码
            // One byte only, so 270 is sent as 14.
            list.Add((byte)angle);//操作
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="language">语言 0为中文 1为英文</param>

        public static void Set_Language(int language)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x30);//操作码
            list.Add((byte)language);//语言
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// OTA控制
        /// </summary>

        public static byte[] Set_OTA()
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // Length 3: sequence, opcode and checksum, with no data byte.
            list.AddRange(BitConverter.GetBytes((UInt16)0x03));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x32);//操作码
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                return sendData(cmd);
            return null;
        }



        /// <summary>
        /// 获取OTA版本
        /// </summary>

        public static byte[] Get_OTAVersion()
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x03));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            // Same frame shape as Set_OTA, with opcode 0x33.
            list.Add((byte)0x33);//操作码
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                return sendData(cmd);
            return null;
        }



        /// <summary>
        /// 解说屏图像开关
        /// </summary>
        /// <param name="iType">0-开启图像 1-关闭图像 2-开启视频 3-关闭视频</param>

        public static void Start_Screen(int iType)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            // Uses opcode 0x24 like Set_OpenOrCloseScreen; only the documented meaning of the
            // operation byte differs.
            list.Add((byte)0x24);//操作码
            list.Add((byte)iType);//操作
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="millisecond"></param>
        /// <returns></returns>
        public static bool SetDateTime(long millisecond)
        {
            bool bResult = false;
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            // 0x0B = 11 bytes: sequence, opcode, the 8-byte millisecond value and checksum.
            list.AddRange(BitConverter.GetBytes((UInt16)0x0B));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            list.Add((byte)0x36);//操作码

            // BitConverter.GetBytes on a long gives 8 bytes in host byte order.
            byte[] value = BitConverter.GetBytes(millisecond);
            list.AddRange(value);//操作
            //不满位补0
            if (value.Length < 8)
            {
                DataHandle.List_Add(list, 0, 8 - value.Length);

            }

            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
            {
                byte[] bytes = sendData(cmd);
                // The reply is read as UTF-8 text with trailing NUL bytes removed: 0x30 followed
                // by seven 0x00 gives "0" and true, while an all-zero reply from a failed exchange
                // gives "" and false.
                bResult = Encoding.UTF8.GetString(bytes).TrimEnd('\0') == "0";
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// 设置图像屏时钟显示
        /// </summary>
        /// <param name="iOpt">0-关闭显示 1-开启显示</param>

        public static void DisplayDateTime(int iOpt)
        {
            List<byte> list = new List<byte>();
            list.Add(0xAA);//包头1
            list.Add(0xF5);//包头2
            list.AddRange(BitConverter.GetBytes((UInt16)0x04));//长度
            list.Add((byte)GetserialNumber(0));//命令序列 0--65535
            // Opcode 0x37 with one option byte; sent only while connected, and the reply is
            // ignored.
            list.Add((byte)0x37);//操作码
            list.Add((byte)iOpt);//操作
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count));
            byte[] cmd = list.ToArray();
            if (CommLib.SystemSettingModel.IsConnection)
                sendData(cmd);
        }
    }
}
