/*
 * Exercises PartsFileClass through its public calls. The tests cover a whole design saved and
 * loaded back, what unset items read as, ordering and deleting parts in a label, the twenty-part
 * limit, and copying and deleting labels. They also cover saving a range of parts and loading it
 * into another label, copy and paste, and failed loads and saves. xUnit builds a new instance for
 * each test, so the constructor and Dispose give every test its own temp folder, which is removed
 * with its files afterwards. Two helpers add parts by type and list a label's types from part 1
 * down.
 */
using System;
using System.IO;
using Xunit;

namespace チケットクリエーター.Tests
{
    public class PartsFileClassTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PartsFileClassTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        string FilePath(string name)
        {
            return Path.Combine(folder, name);
        }

        // Adds parts of the given types to a label, as the palette does, the last one ending as part 1.
        static void AddParts(PartsFileClass parts, int label, params int[] types)
        {
            foreach (int type in types)
            {
                // InsertPartsType puts the new part at position 1 and moves the others down, so
                // part 1 here is the part just added. Writing its type into item 2 lets later
                // asserts follow a part as it moves.
                Assert.True(parts.InsertPartsType(label, type));
                parts.SetIntData(label, 1, 2, type);
            }
        }

        static int[] Types(PartsFileClass parts, int label)
        {
            // Part numbers run from 1 to GetPartsCount, so the array lists the types from the top
            // part down.
            int[] types = new int[parts.GetPartsCount(label)];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = parts.GetPartsType(label, i + 1);
            }
            return types;
        }

        [Fact]
        public void DesignWithTwoLabelsComesBackItemForItem()
        {
            PartsFileClass parts = new PartsFileClass();
            parts.SetSheetSize(99, 300, 200);
            parts.SetSheetMarginSize(1, 2, 3, 4);
            parts.SetSheetColor("Ivory");
            parts.SetGuidLineColor("Blue");
            parts.SetLabelSize(0, 80, 40);
            parts.SetLabelCutData(0, 3, 1, 120);
            // LabelClear on the next free index adds label 1, which the check of two labels after
            // Load depends on.
            parts.LabelClear(1);
            parts.SetLabelSize(1, 70, 30);
            parts.InsertPartsType(0, 57);
            parts.SetPartsLocation(0, 1, 1.5, -2, 0, 100);
            parts.SetStringData(0, 1, 6, "ＭＳ Ｐゴシック");
            parts.SetIntData(0, 1, 17, 3, 1, 0);
            parts.SetIntData(0, 1, 16, 1, 0, 1, 0);
            parts.SetDoubleData(0, 1, 11, 0.25, -1, 2);
            parts.SetBrushData(0, 1, 3, 2, "Black", "Red", 0.5, 0.75, 0.1);
            parts.InsertPartsType(1, 31);
            // The text holds a comma, an '=', a line break and a character outside the Basic
            // Multilingual Plane, and all of them must come back unchanged.
            parts.SetBase64Data(1, 1, 2, "チケット,No=1\r\n𠮷野家");
            parts.SetDoubleData(1, 1, 5, 32);
            Assert.True(parts.Save(FilePath("design.dat")));

            PartsFileClass loaded = new PartsFileClass();
            Assert.True(loaded.Load(FilePath("design.dat")));
            loaded.GetSheetSize(out int id, out int w, out int h);
            Assert.Equal((99, 300, 200), (id, w, h));
            loaded.GetSheetMarginSize(out int top, out int bottom, out int left, out int right);
            Assert.Equal((1, 2, 3, 4), (top, bottom, left, right));
            Assert.Equal("Ivory", loaded.GetSheetColor());
            Assert.Equal("Blue", loaded.GetGuidLineColor());
            Assert.Equal(2, loaded.GetLabelLength());
            loaded.GetLabelSize(1, out w, out h);
            Assert.Equal((70, 30), (w, h));
            loaded.GetLabelCutData(0, out int style, out int back, out int count);
            Assert.Equal((3, 1, 120), (style, back, count));
            loaded.GetPartsLocation(0, 1, out double x, out double y, out double pw, out double ph);
            Assert.Equal((1.5, -2.0, 0.0, 100.0), (x, y, pw, ph));
            Assert.Equal(57, loaded.GetPartsType(0, 1));
            Assert.Equal("ＭＳ Ｐゴシック", loaded.GetStringData(0, 1, 6));
            loaded.GetIntData(0, 1, 17, out int digits, out int start, out int format);
            Assert.Equal((3, 1, 0), (digits, start, format));
            loaded.GetIntData(0, 1, 16, out int f1, out int f2, out int f3, out int f4);
            Assert.Equal((1, 0, 1, 0), (f1, f2, f3, f4));
            loaded.GetDoubleData(0, 1, 11, out double p1, out double p2, out double p3);
            Assert.Equal((0.25, -1.0, 2.0), (p1, p2, p3));
            loaded.GetBrushData(0, 1, 3, out int type, out string c1, out string c2, out double bx, out double by, out double t);
            Assert.Equal((2, "Black", "Red", 0.5, 0.75, 0.1), (type, c1, c2, bx, by, t));
            // The brush item is also readable as one comma-joined string: the type, the two
            // colors, then the three numbers.
            Assert.Equal("2,Black,Red,0.5,0.75,0.1", loaded.GetStringData(0, 1, 3));
            Assert.Equal(31, loaded.GetPartsType(1, 1));
            Assert.Equal("チケット,No=1\r\n𠮷野家", loaded.GetBase64Data(1, 1, 2));
            Assert.Equal(32, loaded.GetDoubleData(1, 1, 5));
        }

        [Fact]
        public void NewPartsStartEmptyAndUnsetItemsReadAsNothing()
        {
            PartsFileClass parts = new PartsFileClass();
            // Before any Set call, every kind of item reads as empty or zero, except the brush,
            // which reads as type 1 in black on black.
            parts.InsertPartsType(0, 41);
            Assert.Equal("", parts.GetStringData(0, 1, 2));
            Assert.Equal(0, parts.GetIntData(0, 1, 4));
            parts.GetIntData(0, 1, 10, out int a, out int b, out int c, out int d);
            Assert.Equal((0, 0, 0, 0), (a, b, c, d));
            parts.GetDoubleData(0, 1, 12, out double x, out double y);
            Assert.Equal((0.0, 0.0), (x, y));
            Assert.Equal("", parts.GetBase64Data(0, 1, 3));
            parts.GetBrushData(0, 1, 5, out int type, out string c1, out string c2, out x, out y, out double t);
            Assert.Equal((1, "Black", "Black"), (type, c1, c2));
            parts.GetPartsLocation(0, 1, out x, out y, out double w, out double h);
            Assert.Equal((0.0, 0.0, 0.0, 0.0), (x, y, w, h));

            // A zero is stored as text, so the panel's new-part test doesn't fire twice.
            parts.SetIntData(0, 1, 2, 0);
            Assert.Equal("0", parts.GetStringData(0, 1, 2));
            // Text that isn't valid Base64 reads back as "" through GetBase64Data instead of
            // throwing.
            parts.SetStringData(0, 1, 3, "not base64!");
            Assert.Equal("", parts.GetBase64Data(0, 1, 3));

            // Parts and labels that aren't there read as nothing.
            Assert.Equal(0, parts.GetPartsType(0, 2));
            Assert.Equal("", parts.GetStringData(5, 1, 2));
            parts.GetLabelSize(5, out int lw, out int lh);
            Assert.Equal((0, 0), (lw, lh));
        }

        [Fact]
        public void InsertDeleteAndTheFourMovesKeepThePartsPacked()
        {
            PartsFileClass parts = new PartsFileClass();
            AddParts(parts, 0, 11, 12, 13, 16);
            // 16 was added last, so it is part 1, and 11 is part 4.
            Assert.Equal(new[] { 16, 13, 12, 11 }, Types(parts, 0));
            Assert.Equal(11, parts.GetIntData(0, 4, 2));

            // PartsUp swaps a part with the one above it: part 3, type 12, trades places with 13.
            // PartsDown then swaps 16 with the part below it.
            Assert.True(parts.PartsUp(0, 3));
            Assert.Equal(new[] { 16, 12, 13, 11 }, Types(parts, 0));
            Assert.True(parts.PartsDown(0, 1));
            Assert.Equal(new[] { 12, 16, 13, 11 }, Types(parts, 0));
            // PartsTop moves part 4, type 11, to position 1 and shifts 12, 16 and 13 down by one.
            // PartsBottom then sends 11 back to the end.
            Assert.True(parts.PartsTop(0, 4));
            Assert.Equal(new[] { 11, 12, 16, 13 }, Types(parts, 0));
            Assert.True(parts.PartsBottom(0, 1));
            Assert.Equal(new[] { 12, 16, 13, 11 }, Types(parts, 0));
            // Item 2 still matches each part's type, so whole parts move, not just their types.
            Assert.Equal(12, parts.GetIntData(0, 1, 2));

            // A move past either end, or of a part number past the count, returns false. The
            // delete below shows the order was left as it was.
            Assert.False(parts.PartsUp(0, 1));
            Assert.False(parts.PartsTop(0, 1));
            Assert.False(parts.PartsDown(0, 4));
            Assert.False(parts.PartsBottom(0, 4));
            Assert.False(parts.PartsUp(0, 5));

            // Deleting part 2, type 16, closes the gap, and the old part 4 now reads as type 0.
            Assert.True(parts.DeleteParts(0, 2));
            Assert.Equal(new[] { 12, 13, 11 }, Types(parts, 0));
            Assert.Equal(0, parts.GetPartsType(0, 4));
        }

        [Fact]
        public void ALabelHoldsTwentyParts()
        {
            PartsFileClass parts = new PartsFileClass();
            for (int i = 0; i < 19; i++)
            {
                parts.InsertPartsType(0, 11);
            }
            // With 19 parts, GetPartsEmpty gives 20, the number of the one free slot. With all
            // twenty used, it gives -1.
            Assert.Equal(20, parts.GetPartsEmpty(0));
            parts.InsertPartsType(0, 12);
            // A part is copied first, so the failed paste below is due to the full label and not
            // to nothing having been copied.
            parts.CopyParts(0, 1);
            Assert.Equal(-1, parts.GetPartsEmpty(0));
            Assert.False(parts.InsertPartsType(0, 13));
            Assert.Equal(-1, parts.PasteParts(0, 0));
            Assert.Equal(20, parts.GetPartsCount(0));
        }

        [Fact]
        public void LabelsAreClearedCopiedAndDeletedWithTheLaterOnesMovingDown()
        {
            PartsFileClass parts = new PartsFileClass();
            Assert.Equal(1, parts.GetLabelLength());
            AddParts(parts, 0, 11);
            parts.LabelClear(1);
            parts.SetLabelSize(1, 60, 20);
            AddParts(parts, 1, 12);
            // Copying to index 2, one past the last label, appends the copy as a third label.
            parts.LabelCopy(0, 2);
            Assert.Equal(3, parts.GetLabelLength());
            Assert.Equal(new[] { 11 }, Types(parts, 2));

            // The copy is a label of its own.
            parts.SetIntData(2, 1, 2, 99);
            Assert.Equal(11, parts.GetIntData(0, 1, 2));

            // Deleting label 1 moves label 2 down into its place, so the copy's 99 is now read
            // through label 1 and index 2 is gone.
            parts.LabelDelete(1);
            Assert.Equal(2, parts.GetLabelLength());
            Assert.True(parts.LabelExistCheck(1));
            Assert.False(parts.LabelExistCheck(2));
            Assert.Equal(99, parts.GetIntData(1, 1, 2));
            Assert.Equal(0, parts.GetPartsCount(2));
            // Label 1 now has the size of label 0, the source of the copy, not the 60 by 20 of the
            // deleted label.
            parts.GetLabelSize(1, out int w, out int h);
            parts.GetLabelSize(0, out int w0, out int h0);
            Assert.Equal((w0, h0), (w, h));
        }

        [Fact]
        public void SavedRangeOfPartsLoadsAtTheTopOfAnotherLabel()
        {
            PartsFileClass parts = new PartsFileClass();
            AddParts(parts, 0, 11, 12, 13, 16);
            // Start 2 and count 2 save parts 2 and 3 of 16, 13, 12, 11, that is 13 and 12.
            Assert.True(parts.PartsSave(FilePath("two.p_dat"), 0, 2, 2));
            // Parts 4 and 5 are asked for but only four exist, so PartsSave returns false.
            Assert.False(parts.PartsSave(FilePath("bad.p_dat"), 0, 4, 2));

            parts.LabelClear(1);
            AddParts(parts, 1, 41);
            // Loaded parts go on top in their saved order, pushing 41 down to part 3.
            Assert.True(parts.PartsLoad(FilePath("two.p_dat"), 1));
            Assert.Equal(new[] { 13, 12, 41 }, Types(parts, 1));
            Assert.Equal(13, parts.GetIntData(1, 1, 2));

            // Loading stops at twenty parts.
            for (int i = 0; i < 9; i++)
            {
                parts.PartsLoad(FilePath("two.p_dat"), 1);
            }
            // Three parts plus eight loads of two make 19, so the ninth load can add only one part
            // to reach 20.
            Assert.Equal(20, parts.GetPartsCount(1));
        }

        [Fact]
        public void CopiedPartPastesAtTheTopOrAtTheSelectedPartAndOutlivesAnOpen()
        {
            PartsFileClass parts = new PartsFileClass();
            Assert.False(parts.IsPartsTemp());
            Assert.Equal(-1, parts.PasteParts(0, 0));
            AddParts(parts, 0, 11, 12);
            parts.CopyParts(0, 2);
            // The change after CopyParts doesn't reach the copy: the pasted part still reads 11 in
            // item 2.
            parts.SetIntData(0, 2, 2, 5);
            Assert.True(parts.IsPartsTemp());

            // A selected part of -1 pastes at the top and returns 1, the new part's number.
            Assert.Equal(1, parts.PasteParts(0, -1));
            Assert.Equal(new[] { 11, 12, 11 }, Types(parts, 0));
            Assert.Equal(11, parts.GetIntData(0, 1, 2));
            // A selected part of 2 pastes at position 2, pushes that part down, and returns 2.
            Assert.Equal(2, parts.PasteParts(0, 2));
            Assert.Equal(new[] { 11, 11, 12, 11 }, Types(parts, 0));

            // The session file saved on exit and opened again leaves the copied part alone.
            parts.Save(FilePath("temp.data"));
            parts.Initial();
            parts.Load(FilePath("temp.data"));
            Assert.True(parts.IsPartsTemp());
            // A selected part of 0 also pastes at the top, so the four saved parts become five.
            Assert.Equal(1, parts.PasteParts(0, 0));
            Assert.Equal(5, parts.GetPartsCount(0));
        }

        [Fact]
        public void MissingOrDamagedFilesLeaveAUsableDesign()
        {
            PartsFileClass parts = new PartsFileClass();
            // With no file, Load returns false, yet label 0 exists with a default size and cut
            // data.
            Assert.False(parts.Load(FilePath("temp.data")));
            Assert.True(parts.LabelExistCheck(0));
            parts.GetSheetSize(out int id, out int sheetW, out int sheetH);
            parts.GetSheetMarginSize(out int top, out int bottom, out int left, out int right);
            parts.GetLabelSize(0, out int w, out int h);
            parts.GetLabelCutData(0, out int style, out int back, out int count);
            // The defaults are checked by range: the label fits the sheet less its margins, and
            // the cut count lies from 1 to 500.
            Assert.InRange(w, 1, sheetW - left - right);
            Assert.InRange(h, 1, sheetH - top - bottom);
            Assert.InRange(count, 1, 500);

            AddParts(parts, 0, 11);
            // This file starts like a design but ends inside its sheet line, and Load rejects it
            // just as it rejects plain text.
            File.WriteAllText(FilePath("damaged.dat"), "TICKET,1\nSHEET,3,210\n");
            Assert.False(parts.Load(FilePath("damaged.dat")));
            File.WriteAllText(FilePath("other.dat"), "hello");
            Assert.False(parts.Load(FilePath("other.dat")));
            Assert.False(parts.PartsLoad(FilePath("other.dat"), 0));
            // The part added before the three failed loads is still there, so a failed Load or
            // PartsLoad leaves the design as it was.
            Assert.Equal(new[] { 11 }, Types(parts, 0));
            // A folder that doesn't exist makes Save return false instead of throwing.
            Assert.False(parts.Save(Path.Combine(folder, "none", "x.dat")));
        }
    }
}
