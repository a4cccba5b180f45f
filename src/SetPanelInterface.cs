/*
 * Contract for part-settings panels: bound to owner, label, part number and type, then filled and
 * positioned; raises events when values or location change.
 */
using System;
using System.Windows;

namespace チケットクリエーター
{
    // 部品設定パネル用I/F

    interface SetPanelInterface
    {
        // 初期化
        void SetInitial(Object main, int lable, int parts, int type);

        void SetData();

        void SetLocation();

        void SetLocationMax();

        // プロパティ
        int PartsType
        {
            get;
            set;
        }

        // 変更通知
        event RoutedPropertyChangedEventHandler<int> ValueChanged;

        // 移動量通知
        event RoutedPropertyChangedEventHandler<int> LocationChanged;

    }
}
