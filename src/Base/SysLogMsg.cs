using System;
using Microsoft.Win32;
using System.Windows.Resources;

namespace MiteRex.Base
{
    public class SysLogMsg
    {
        public System.DateTime _OperationTime;
        public System.String _UserName;
        public System.String _Page;
        public System.Nullable<int> _Line;
        public System.String _Class;
        public System.String _Content;
        public DateTime OperationTime
        {
            get { return _OperationTime; }
            set { _OperationTime = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Page
        {
            get { return _Page; }
            set { _Page = value; }
        }

        public int? Line
        {
            get { return _Line; }
            set { _Line = value; }
        }

        public string Class
        {
            get { return _Class; }
            set { _Class = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
    }
}
