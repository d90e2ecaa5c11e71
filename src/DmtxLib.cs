/*
 * Turns six keyed job items into one comma-joined text, writes it as a square QR Code or Data
 * Matrix SVG, and reads such an SVG back into its text and type. CreateDatamatrixImage builds the
 * text in a fixed key order and encodes it at DPI by DPI. ReadDatamatrix rasterizes the SVG onto a
 * white bitmap with a margin and decodes it with ZXing. A file written by the first gives back,
 * through the second, the same text and the same type name.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Svg.Skia;
using ZXing;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace DmtxLib
{
    /// <summary>
    /// One item of the code: its key character, then its value.
    /// </summary>
    public class ClassDatamatrixParam
    {
        /// <summary>
        /// The key letter is fixed for the item's life, and Value starts empty, so an item left
        /// unset still writes its bare letter: 'W' with no value gives "W".
        /// </summary>
        public ClassDatamatrixParam(char code) { Code = code; }
        public char Code { get; }
        public string Value { get; set; } = string.Empty;
    }

    public class ClassDatamatrixParams
    {
        /// <summary>
        /// The job items and their key letters; CreateDatamatrixImage writes them in the order F,
        /// L, S, W, M, C.
        /// </summary>
        public ClassDatamatrixParam CutFile { get; } = new ClassDatamatrixParam('F');
        public ClassDatamatrixParam LaserParameters { get; } = new ClassDatamatrixParam('L');
        public ClassDatamatrixParam Step { get; } = new ClassDatamatrixParam('S');
        public ClassDatamatrixParam MediaWidth { get; } = new ClassDatamatrixParam('W');
        public ClassDatamatrixParam WorkingMode { get; } = new ClassDatamatrixParam('M');
        public ClassDatamatrixParam CopiesToDo { get; } = new ClassDatamatrixParam('C');
    }

    /// <summary>
    /// The decoded or encoded text together with its type name, spelled "QR CODE" or "DATAMATRIX"
    /// as both methods use it.
    /// </summary>
    public class ClassDatamatrixImg
    {
        public string Code { get; set; }
        public string TypeStr { get; set; }
    }

    public static class FuncDmtx
    {
        public const string TAURUS_MODEL = "TAURUS";

        /// <summary>
        /// Writes the code of the six items as a QR Code or Data Matrix SVG one inch a side at DPI.
        /// </summary>
        public static ClassDatamatrixImg CreateDatamatrixImage(string code_type, int DPI, ClassDatamatrixParams f_params, string model, string save_path)
        {
            // The model is checked first, so no file is touched for an unknown model.
            if (model != TAURUS_MODEL)
                throw new ArgumentException("UNKNOWN MODEL: " + model);
            ClassDatamatrixParam[] items = { f_params.CutFile, f_params.LaserParameters, f_params.Step, f_params.MediaWidth, f_params.WorkingMode, f_params.CopiesToDo };
            // Each item becomes its letter followed by its value, with no escaping. For example,
            // CutFile "part1", Step "10" and the rest empty give "Fpart1,L,S10,W,M,C".
            string code = string.Join(",", items.Select(i => i.Code + i.Value));

            // An unknown code type throws while the writer is being built, so it also throws
            // before anything is written. SymbolShape only affects Data Matrix output, while Width
            // and Height set the SVG size, for example a viewBox of "0 0 150 150" at DPI 150.
            BarcodeWriterSvg writer = new BarcodeWriterSvg
            {
                Format = code_type == "QR CODE" ? BarcodeFormat.QR_CODE
                    : code_type == "DATAMATRIX" ? BarcodeFormat.DATA_MATRIX
                    : throw new ArgumentException("UNKNOWN CODE TYPE: " + code_type),
                Options = new DatamatrixEncodingOptions { Width = DPI, Height = DPI, SymbolShape = SymbolShapeHint.FORCE_SQUARE }
            };
            // Content is the SVG markup. WriteAllText replaces any existing file, and throws if
            // the folder does not exist.
            File.WriteAllText(save_path, writer.Write(code).Content);
            return new ClassDatamatrixImg { Code = code, TypeStr = code_type };
        }

        /// <summary>
        /// Renders the SVG on white and decodes the QR Code or Data Matrix in it.
        /// </summary>
        public static ClassDatamatrixImg ReadDatamatrix(string svg_path)
        {
            // The same message is used whether the SVG fails to load or no symbol is found in it.
            string unreadable = "NO READABLE QR CODE OR DATAMATRIX IN " + svg_path;
            using (SKSvg svg = new SKSvg())
            {
                SKPicture picture = svg.Load(svg_path) ?? throw new InvalidDataException(unreadable);
                // A 10-pixel white border is added on each side, because decoders need a light
                // margin around the symbol. A 96 by 96 picture becomes a 116 by 116 bitmap;
                // fractional sizes are truncated by the cast.
                const int quiet_zone = 10;
                using (SKBitmap bitmap = new SKBitmap((int)picture.CullRect.Width + 2 * quiet_zone, (int)picture.CullRect.Height + 2 * quiet_zone, SKColorType.Bgra8888, SKAlphaType.Premul))
                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    // The bitmap is cleared to white first, because a transparent premultiplied
                    // pixel is all zero bytes and would read as black.
                    canvas.Clear(SKColors.White);
                    canvas.DrawPicture(picture, quiet_zone, quiet_zone);
                    BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
                    // The search is limited to the two types that CreateDatamatrixImage writes,
                    // and TryHarder spends more time to find a symbol.
                    reader.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE, BarcodeFormat.DATA_MATRIX };
                    reader.Options.TryHarder = true;
                    // The raw bytes are in Bgra8888 order, which matches the BGRA32 format given
                    // to the luminance source.
                    Result result = reader.Decode(new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32))
                        ?? throw new InvalidDataException(unreadable);
                    // Any result that is not a QR Code is named "DATAMATRIX"; with PossibleFormats
                    // limited to these two, that is exact.
                    return new ClassDatamatrixImg { Code = result.Text, TypeStr = result.BarcodeFormat == BarcodeFormat.QR_CODE ? "QR CODE" : "DATAMATRIX" };
                }
            }
        }
    }
}
