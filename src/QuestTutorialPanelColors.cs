/*
 * Fixed panel colour sequences for scripted tutorial boards. Each method walks the board column by
 * column, with i over PanelMaxLengthX and j over PanelMaxLengthY, and skips odd rows in the last
 * column. It enqueues one colour per remaining cell from hard-coded coordinate lists, using Red
 * when a cell is in neither list, and then appends a fixed tail of extra colours. Because the
 * result is a Queue, consumers receive colours in exactly this order, so reordering the loops or
 * the tails changes the layout.
 */
using System.Collections;
using System.Collections.Generic;

public class QuestTutorialPanelColors
{
    public class First
    {
        /// <summary>
        /// Waves outside 1 to 3 return null, which callers must handle.
        /// </summary>
        public static Queue<QuestPanelColorType> GetPanelColors(int wave)
        {
            switch (wave) {
                case 1:
                return GetWave1PanelColors();
                case 2:
                return GetWave2PanelColors();
                case 3:
                return GetWave3PanelColors();
            }
            return null;
        }

        static Queue<QuestPanelColorType> GetWave1PanelColors()
        {
            Queue<QuestPanelColorType> ret = new Queue<QuestPanelColorType>();
            // The outer loop is the column, so the queue holds column 0 top to bottom first; with
            // j running 0 to 5, wave 1's column 0 comes out Red, Yellow, Blue, Blue, Yellow, Blue.
            for (int i = 0; i < QuestPanelCtrl.PanelMaxLengthX; i++) {
                for (int j = 0; j < QuestPanelCtrl.PanelMaxLengthY; j++) {
                    // Odd rows hold one fewer panel, so the last column gets colours only for even
                    // j.
                    if (0 != j % 2 && (i + 1) == QuestPanelCtrl.PanelMaxLengthX) {
                        // 末端のパネルは生成しない
                        continue;
                    }
                    // Yellow is tested before Blue, so if a cell were listed in both it would come
                    // out Yellow; wave 1's lists share no cell.
                    if ((i == 1 && j == 5) ||
                        (i == 4 && j == 5) ||
                        (i == 0 && j == 4) ||
                        (i == 3 && j == 4) ||
                        (i == 5 && j == 4) ||
                        (i == 3 && j == 3) ||
                        (i == 0 && j == 1) ||
                        (i == 1 && j == 1) ||
                        (i == 2 && j == 1) ||
                        (i == 3 && j == 1) ||
                        (i == 5 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Yellow);
                    } else if ((i == 0 && j == 5) ||
                               (i == 2 && j == 5) ||
                               (i == 3 && j == 5) ||
                               (i == 2 && j == 4) ||
                               (i == 4 && j == 4) ||
                               (i == 0 && j == 3) ||
                               (i == 0 && j == 2) ||
                               (i == 1 && j == 2) ||
                               (i == 2 && j == 2) ||
                               (i == 3 && j == 2) ||
                               (i == 4 && j == 2) ||
                               (i == 1 && j == 0) ||
                               (i == 2 && j == 0) ||
                               (i == 3 && j == 0) ||
                               (i == 4 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Blue);
                    } else {
                        ret.Enqueue(QuestPanelColorType.Red);
                    }
                }
            }
            // After the board, wave 1 appends ten more: three Yellow, then two Red, then five
            // Blue.
            for (int i = 0; i < 3; i++) {
                ret.Enqueue(QuestPanelColorType.Yellow);
            }
            for (int i = 0; i < 2; i++) {
                ret.Enqueue(QuestPanelColorType.Red);
            }
            for (int i = 0; i < 5; i++) {
                ret.Enqueue(QuestPanelColorType.Blue);
            }
            return ret;
        }

        static Queue<QuestPanelColorType> GetWave2PanelColors()
        {
            Queue<QuestPanelColorType> ret = new Queue<QuestPanelColorType>();
            ret = new Queue<QuestPanelColorType>();
            for (int i = 0; i < QuestPanelCtrl.PanelMaxLengthX; i++) {
                for (int j = 0; j < QuestPanelCtrl.PanelMaxLengthY; j++) {
                    if (0 != j % 2 && (i + 1) == QuestPanelCtrl.PanelMaxLengthX) {
                        // 末端のパネルは生成しない
                        continue;
                    }
                    // Blue is tested first, so (2,1), which also appears in the Yellow list below,
                    // comes out Blue.
                    if ((i == 2 && j == 5) ||
                        (i == 3 && j == 5) ||
                        (i == 2 && j == 4) ||
                        (i == 0 && j == 3) ||
                        (i == 0 && j == 2) ||
                        (i == 1 && j == 2) ||
                        (i == 3 && j == 2) ||
                        (i == 2 && j == 1) ||
                        (i == 0 && j == 0) ||
                        (i == 2 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Blue);
                    } else if ((i == 1 && j == 5) ||
                               (i == 4 && j == 5) ||
                               (i == 5 && j == 5) ||
                               (i == 5 && j == 4) ||
                               (i == 4 && j == 4) ||
                               (i == 0 && j == 4) ||
                               (i == 4 && j == 3) ||
                               (i == 2 && j == 2) ||
                               (i == 5 && j == 2) ||
                               (i == 0 && j == 1) ||
                               (i == 1 && j == 1) ||
                               (i == 2 && j == 1) ||
                               (i == 1 && j == 0) ||
                               (i == 3 && j == 0) ||
                               (i == 4 && j == 0) ||
                               (i == 5 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Yellow);
                    } else {
                        ret.Enqueue(QuestPanelColorType.Red);
                    }
                }
            }
            // Wave 2's tail is five Blue.
            for (int i = 0; i < 5; i++) {
                ret.Enqueue(QuestPanelColorType.Blue);
            }
            return ret;
        }

        static Queue<QuestPanelColorType> GetWave3PanelColors()
        {
            Queue<QuestPanelColorType> ret = new Queue<QuestPanelColorType>();
            ret = new Queue<QuestPanelColorType>();
            for (int i = 0; i < QuestPanelCtrl.PanelMaxLengthX; i++) {
                for (int j = 0; j < QuestPanelCtrl.PanelMaxLengthY; j++) {
                    if (0 != j % 2 && (i + 1) == QuestPanelCtrl.PanelMaxLengthX) {
                        // 末端のパネルは生成しない
                        continue;
                    }
                    // Blue is tested first, so (2,3) and (3,3), which also appear in the Yellow
                    // list below, come out Blue.
                    if ((i == 0 && j == 5) ||
                        (i == 0 && j == 4) ||
                        (i == 4 && j == 4) ||
                        (i == 1 && j == 3) ||
                        (i == 2 && j == 3) ||
                        (i == 3 && j == 3) ||
                        (i == 0 && j == 2) ||
                        (i == 2 && j == 2) ||
                        (i == 1 && j == 0) ||
                        (i == 2 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Blue);
                    } else if ((i == 1 && j == 5) ||
                               (i == 2 && j == 5) ||
                               (i == 3 && j == 5) ||
                               (i == 4 && j == 5) ||
                               (i == 5 && j == 4) ||
                               (i == 0 && j == 3) ||
                               (i == 2 && j == 3) ||
                               (i == 3 && j == 3) ||
                               (i == 1 && j == 2) ||
                               (i == 3 && j == 2) ||
                               (i == 4 && j == 2) ||
                               (i == 0 && j == 1) ||
                               (i == 3 && j == 0) ||
                               (i == 4 && j == 0) ||
                               (i == 5 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Yellow);
                    } else {
                        ret.Enqueue(QuestPanelColorType.Red);
                    }
                }
            }
            // Wave 3's tail is five Yellow.
            for (int i = 0; i < 5; i++) {
                ret.Enqueue(QuestPanelColorType.Yellow);
            }
            return ret;
        }
    }

    /// <summary>
    /// A single three-colour board with no wave choice, built the same way and ending with five
    /// Yellow.
    /// </summary>
    public class ThreeColors
    {
        public static Queue<QuestPanelColorType> GetPanelColors()
        {
            Queue<QuestPanelColorType> ret = new Queue<QuestPanelColorType>();
            ret = new Queue<QuestPanelColorType>();
            for (int i = 0; i < QuestPanelCtrl.PanelMaxLengthX; i++) {
                for (int j = 0; j < QuestPanelCtrl.PanelMaxLengthY; j++) {
                    if (0 != j % 2 && (i + 1) == QuestPanelCtrl.PanelMaxLengthX) {
                        // 末端のパネルは生成しない
                        continue;
                    }
                    // Every Blue cell here sits at i of 4 or 5, and no cell appears in both lists.
                    if ((i == 4 && j == 5) ||
                        (i == 5 && j == 4) ||
                        (i == 4 && j == 3) ||
                        (i == 5 && j == 2) ||
                        (i == 4 && j == 0) ||
                        (i == 5 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Blue);
                    } else if ((i == 0 && j == 5) ||
                               (i == 1 && j == 5) ||
                               (i == 2 && j == 5) ||
                               (i == 3 && j == 5) ||
                               (i == 0 && j == 4) ||
                               (i == 3 && j == 4) ||
                               (i == 3 && j == 3) ||
                               (i == 0 && j == 2) ||
                               (i == 1 && j == 2) ||
                               (i == 4 && j == 2) ||
                               (i == 1 && j == 1) ||
                               (i == 3 && j == 1) ||
                               (i == 0 && j == 0) ||
                               (i == 1 && j == 0) ||
                               (i == 2 && j == 0) ||
                               (i == 3 && j == 0)) {
                        ret.Enqueue(QuestPanelColorType.Yellow);
                    } else {
                        ret.Enqueue(QuestPanelColorType.Red);
                    }
                }
            }
            for (int i = 0; i < 5; i++) {
                ret.Enqueue(QuestPanelColorType.Yellow);
            }
            return ret;
        }
    }

}
