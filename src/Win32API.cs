/*
 * Wraps a few user32 calls so that a WPF window's position, size and show state can be turned into
 * a comma-separated string and restored from one. SaveWindowPlacement reads a WINDOWPLACEMENT for
 * the window's handle and writes nine numbers. SetWindowPlacement parses those nine numbers back
 * in the same order, so the two methods must stay in step. The structs use sequential layout so
 * their fields marshal in the order the native structure expects.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace チケットクリエーター
{
    public class Win32API
    {
        private const int SW_SHOWNORMAL = 1;                       //SetWindowPlacementで使う。通常(最大化されていない)ウインドウの状態
        private const int SW_SHOWMINIMIZED = 2;                    //SetWindowPlacementで使う。ウインドウは最大化されていない状態で最小化（アイコン化）されている
        public const int GWL_STYLE = -16;                          //GetWindowLong/SetWindowLongで使う。ウインドウスタイル

        [DllImport("user32.dll")]
        public static extern uint SetWindowLong(IntPtr hWnd, int index, uint dwLong);
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        // GetSystemMenuを使用して、ウィンドウに「SC_CLOSE」が追加されているかを
        // 設定する（ウィンドウの右上角に「×」ボタンが表示される）
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        //ウインドウの情報を構造体の形式(WINDOWPLACEMENT)でコードに組み込む必要がある
        // https://msdn.microsoft.com/ja-jp/library/windows/desktop/ms632611(v=vs.85).aspx
        // https://msdn.microsoft.com/ja-jp/library/windows/desktop/ms633522(v=Vs.85).aspx
        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Sequential layout keeps the four ints in declaration order, matching the native
        /// rectangle inside the placement structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), Serializable]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }
        }

        /// <summary>
        /// Two ints in declaration order, matching the native point used for the minimized and
        /// maximized positions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), Serializable]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential), Serializable]
        public struct WINDOWPLACEMENT            //ウィンドウの情報
        {
            public int length;                   //構造体のバイト長を格納。情報だけでなくデータ量もGetで返ってくる
            public int flags;                    //Setやゲットで使うフラグを格納 。Getの時はあんまし使わないかも
            public int showCmd;                  //ウィンドウの表示状態(SW_SHOWNORMALとか)を格納
            public POINT minPosition;            //x-yの位置が格納される ・・・アイコン
            public POINT maxPosition;            //・・・最大化
            public RECT normalPosition;          //・・・上で指定したような表示情報
        };

        /// <summary>
        /// The output order is showCmd, minimum X and Y, maximum X and Y, then normal Left, Top,
        /// Right and Bottom; a normal window at 100,100 sized 800 by 600 would give
        /// 1,0,0,0,0,100,100,900,700.
        /// </summary>
        public static string SaveWindowPlacement(Window mainWnd)
        {            //指定したウィンドウの情報を引っ張ってきて、カンマ区切りの文字列で返す
            WINDOWPLACEMENT wp = new WINDOWPLACEMENT();
            //ウィンドウの情報を引っ張ってくる
            GetWindowPlacement(new WindowInteropHelper(mainWnd).Handle, out wp);
            return wp.showCmd + "," + wp.minPosition.X + "," + wp.minPosition.Y + "," + wp.maxPosition.X + "," + wp.maxPosition.Y + "," + wp.normalPosition.Left + "," + wp.normalPosition.Top + "," + wp.normalPosition.Right + "," + wp.normalPosition.Bottom;
        }

        public static void SetWindowPlacement(Window mainWnd, string str)
        {       //引数の文字列に書かれている数字を読み取って、ウィンドウの位置とサイズを変更する
            string[] ss = str.Split(',');
            // Fewer than nine fields leaves the window untouched, and any fields after the ninth
            // are ignored.
            if (ss.Length < 9) { return; }
            WINDOWPLACEMENT wp = new WINDOWPLACEMENT();
            try
            {
                // The native call uses the length field to recognise the structure, so it is
                // filled before the placement is applied.
                wp.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));  //Marshal.SizeOfで構造体の長さを計算できる。
                wp.flags = 0;
                wp.showCmd = int.Parse(ss[0]);
                wp.minPosition.X = int.Parse(ss[1]);
                wp.minPosition.Y = int.Parse(ss[2]);
                wp.maxPosition.X = int.Parse(ss[3]);
                wp.maxPosition.Y = int.Parse(ss[4]);
                wp.normalPosition.Left = int.Parse(ss[5]);
                wp.normalPosition.Top = int.Parse(ss[6]);
                wp.normalPosition.Right = int.Parse(ss[7]);
                wp.normalPosition.Bottom = int.Parse(ss[8]);
            }
            catch
            {
                // Any non-numeric or out-of-range field aborts the restore, so a partly parsed
                // placement is never applied.
                return;
            }
            // Only the minimized state is rewritten; maximized and other show commands are applied
            // as saved.
            if (wp.showCmd == SW_SHOWMINIMIZED)     //SW_SHOWMINIMIZEDはSetWindowPlacement限定の値。
            {
                wp.showCmd = SW_SHOWNORMAL;         //プログラムが強制的にウィンドウを最小化しないように、最小化だったら強制的に普通モードに変更しておく。
            }
            SetWindowPlacement(new WindowInteropHelper(mainWnd).Handle, ref wp);
        }
    }
}
