/*
 * Parts-pane unit contract: set up with owner, label, part and type, then painted.
 */
using System;

namespace チケットクリエーター
{
    // 部品ペイン用I/F

    interface IPartsUnitInterface
    {
        // 初期化
        void SetInitial(Object main, int lable, int parts, int type);

        void Paint();
    }
}
