/*
 * Options and about dialog: it shows the program version and build date, lets the user set print
 * offsets, and checks or registers a license key. A key is a hyphenated hex string that Decrypt
 * turns back into six 16-bit words using AES-128, and CheckLicenseKey turns those words into a
 * status code. Codes 1, 3 and 4 set mainWindow.IsLicense to true, both when the dialog opens with
 * a stored key and when a new key is entered. Offsets and the key are read from and written to
 * mainWindow.setting, so mainWindow must be set before the window loads.
 */
using System;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Globalization;

namespace チケットクリエーター
{
    public partial class Window_Option : Window
    {
        public MainWindow mainWindow;
        
        public Window_Option()
        {
            InitializeComponent();
            FileVersionInfo vi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            verLabel.Content = string.Format("バージョン　{0}.{1}.{2}",vi.FileMajorPart,vi.FileMinorPart,vi.FileBuildPart);

            // The build date comes from the executable's file creation time and is formatted with
            // a fixed culture, so the output does not depend on the user's locale.
            DateTime dt = new FileInfo(Assembly.GetExecutingAssembly().Location).CreationTime;
            build.Content = "Build " + dt.ToString("yyyy/MM/dd",CultureInfo.CreateSpecificCulture("en-US"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A stored key that fails the check is wiped from the settings, so it is not checked
            // again next time. An empty key is written back as empty.
            string szCode = mainWindow.setting.GetValue("LicenseKey");
            if (szCode != "")
            {
                int flag = CheckLicenseKey(szCode);
                switch (flag)
                {
                    case 1:
                    case 3:
                    case 4:
                        mainWindow.IsLicense = true;
                        break;
                    default:
                        mainWindow.setting.SetValue("LicenseKey", "");
                        mainWindow.IsLicense = false;
                        break;
                }
            }
            else
                mainWindow.setting.SetValue("LicenseKey", "");

            // Once licensed, the key box shows a fixed text and is locked, and the register button
            // is hidden.
            if (mainWindow.IsLicense)
            {
                text2.Text = "認証済み";
                text2.IsEnabled = false;
                button2.Visibility = Visibility.Hidden;
            }
            //--
            offsetX.Value = mainWindow.setting.GetIntValue("OffsetX", 0);
            offsetY.Value = mainWindow.setting.GetIntValue("OffsetY", 0);

        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // An empty numeric box yields null, which is saved as 0.
            int? n = offsetX.Value;
            if (!n.HasValue)
                n = 0;
            int? n2 = offsetY.Value;
            if (!n2.HasValue)
                n2 = 0;

            mainWindow.setting.SetValue("OffsetX", n.Value);
            mainWindow.setting.SetValue("OffsetY", n2.Value);

            this.DialogResult = true;
        }
        //-----------------------------------------
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://maker.example/Products/sub4.html"));
        }

        private void Hyperlink_Click2(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the PDF manual stored beside the executable with its associated program; a
                // failure such as a missing file is shown in a message box.
                Process.Start(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\取扱説明書.pdf");
            }
            catch (Exception f)
            {
                MessageBox.Show(f.Message, "取説", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void Hyperlink_Click3(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo("mailto:support@maker.example"));
            }
            catch (Exception f)
            {
                MessageBox.Show(f.Message, "Mail", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
       }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
       //--------------
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string szCode;
            szCode = text2.Text.Trim();
            if (szCode == "")
            {
                MessageBox.Show("認証NG\nライセンスキーを入力してください。", "認証", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            int flag = CheckLicenseKey(szCode);
            // Codes -6 and 2 also clear the entered text; other failures leave it in place so the
            // user can correct it.
            if(flag == -6)
            {
                MessageBox.Show("認証NG\nライセンスキーが間違っています。(" + flag.ToString() + ")", "認証", MessageBoxButton.OK, MessageBoxImage.Error);
                text2.Text = "";
                return;
            }
            else if(flag == 2)
            {
                MessageBox.Show("認証NG\nライセンスキーが間違っています。(" + flag.ToString() + ")", "認証", MessageBoxButton.OK, MessageBoxImage.Error);
                text2.Text = "";
                return;
            }

            switch (flag)
            {
                case 1:
               case 3:
                case 4:
                    MessageBox.Show("認証OK", "認証", MessageBoxButton.OK, MessageBoxImage.Information);
                    // The key is stored and the settings are saved at once, then the input is
                    // locked in the same way as in Window_Loaded.
                    mainWindow.setting.SetValue("LicenseKey", szCode);
                    mainWindow.setting.Save("");
                    mainWindow.IsLicense = true;
                    text2.Text = "認証済み";
                    text2.IsEnabled = false;
                    button2.Visibility = Visibility.Hidden;
                    label.Content = "";
                    return;
                default:
                    MessageBox.Show("認証NG\nライセンスキーが間違っています。("+flag.ToString()+")", "認証", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;

            }
        }
        //------------------------------
        public static int CheckLicenseKey(string code)
        {
            // Return codes: -1 when the key cannot be decrypted, -2 when it does not yield six
            // words, -3 for an unrecognized first word, -7 when the recognized type fails Check3,
            // and 3 on success.
            UInt16[] hx = Decrypt(code);
            if (hx == null)
                return -1;
            if (hx.Length != 6)
                return -2;

            // The first word identifies the key type; only one value is recognized here.
            switch (hx[0])
            {
                case 8948:
                    if (!Check3(hx))
                        return -7;
                    return 3;
            }

            return -3;
        }

        public static bool Check3(UInt16[] hx)
        {
            // hx[1] is promoted to int before the shift, so any hx[1] of 0x8000 or more makes the
            // sum negative. For example, hx[1] = 0x8000 gives 0x80000000, which is int.MinValue,
            // and the key is rejected.
            if (((hx[1]) << 16) + hx[2] < 0)
                return false;
            // For this key type the last three words must be zero.
            if (hx[3] != 0)
                return false;
            if (hx[4] != 0)
                return false;
            if (hx[5] != 0)
                return false;

            return true;
        }
        //----------------
        public static string Encrypt(UInt16[] hx)
        {
            // The first string supplies the IV and the second the key. Decrypt must use the same
            // pair, mode and padding to read keys back.
            string EncryptionKeyBase = "IV_PLACEHOLDER__";
            string EncryptionKeyVector = "KEY_PLACEHOLDER_";
            try
            {
                AesCryptoServiceProvider serviceProvider
                    = new AesCryptoServiceProvider();

                serviceProvider.BlockSize = 128;//AES-128
                serviceProvider.KeySize = 128;
                serviceProvider.IV = Encoding.UTF8.GetBytes(EncryptionKeyBase); // 初期化ベクトル
                serviceProvider.Key = Encoding.UTF8.GetBytes(EncryptionKeyVector);
                serviceProvider.Mode = CipherMode.CBC;
                serviceProvider.Padding = PaddingMode.PKCS7;


                // The six words are packed big-endian into 12 bytes. PKCS7 pads these to one
                // 16-byte block, which becomes 32 hex digits.
                Byte[] buf = new Byte[12];
                for (int i = 0; i < 6; i++)
                {
                    buf[i * 2] = (Byte)(hx[i] >> 8);
                    buf[i * 2 + 1] = (Byte)(hx[i] & 0xff);
                }

                using (ICryptoTransform encryptTransform = serviceProvider.CreateEncryptor())
                {
                    string str = BitConverter.ToString(encryptTransform.TransformFinalBlock(buf, 0, buf.Length)).Replace("-", "");
                    // The hex digits are grouped in fours joined by hyphens, so 32 digits give
                    // eight groups.
                    string str2 = str.Substring(0, 4);
                    for (int i = 4; i < str.Length; i += 4)
                    {
                        str2 = str2 + "-" + str.Substring(i, 4);
                    }
                    return str2;
                }
            }
            catch (Exception m)
            {
               MessageBox.Show(" [FF36] " + m.Data.ToString(), "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Returned only after a failure has been shown; the string has the same eight-group
            // shape as a real key.
            return "0000-0000-0000-0000-0000-0000-0000-0000";
        }
        //------------------
        public static UInt16[] Decrypt(string text1)
        {
            string EncryptionKeyBase = "IV_PLACEHOLDER__";
            string EncryptionKeyVector = "KEY_PLACEHOLDER_";

            // Hyphens are dropped, so a key may be entered with or without them.
            string text = text1.Replace("-", "");

            AesCryptoServiceProvider serviceProvider = new AesCryptoServiceProvider();

            serviceProvider.BlockSize = 128;//AES-128
            serviceProvider.KeySize = 128;
            serviceProvider.IV = Encoding.UTF8.GetBytes(EncryptionKeyBase); // 初期化ベクトル
            serviceProvider.Key = Encoding.UTF8.GetBytes(EncryptionKeyVector);
            serviceProvider.Mode = CipherMode.CBC;
            serviceProvider.Padding = PaddingMode.PKCS7;

            UInt16[] hx = new UInt16[6];

            try
            {

                // Each byte takes two hex digits. The integer division ignores an odd trailing
                // digit, and a pair that is not hex throws.
                Byte[] inBuf = new Byte[text.Length / 2];
                for (int i = 0; i < inBuf.Length; i++)
                {
                    inBuf[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
                }

                using (ICryptoTransform decryptTransform = serviceProvider.CreateDecryptor())
                {
                    // A wrong length, wrong key material or bad padding throws here and ends in
                    // the catch.
                    Byte[] dBuf = decryptTransform.TransformFinalBlock(inBuf, 0, inBuf.Length);

                    // Bytes are joined big-endian into at most six words; if the plaintext is
                    // shorter, the remaining words stay zero.
                    for (int i = 0; i < dBuf.Length; i += 2)
                    {
                        int ix = i / 2;
                        if (ix >= 6)
                            break;
                        hx[ix] = (UInt16)((dBuf[i] << 8) | dBuf[i + 1]);
                    }

                    return hx;
                }
            }
            catch
            {
                // Any failure becomes null, which CheckLicenseKey reports as -1.
                hx = null;
            }
            return hx;
        }
    }
}
