using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Seasons
{
    /// <summary>
    /// One drawing layer. Path, fill, gradient and stroke fields go with shape layers. X, Y, Size
    /// and Color place a single point-like item.
    /// </summary>
    public class SeasonalPropLayer
    {
        public string Kind = "shape";

        public string Path = "";
        public string Fill = "";
        public string Fill2 = "";
        public string Stroke = "";
        public double GradTop;
        public double GradBottom;
        public double StrokeWidth;
        public bool EvenOdd;
        /// <summary>
        /// Fully opaque unless set.
        /// </summary>
        public double Opacity = 1;

        /// <summary>
        /// Advent door for this layer.
        /// </summary>
        public int Advent;

        public double X;
        public double Y;
        public double Size;
        public string Color = "";
    }

    /// <summary>
    /// A prop as a flat list of layers, in drawing order.
    /// </summary>
    public class SeasonalProp
    {
        public string Id = "";
        /// <summary>
        /// Default width of 100 when the data gives none.
        /// </summary>
        public double Width = 100;
        public bool Sky;
        public List<SeasonalPropLayer> Layers = new List<SeasonalPropLayer>();
    }

    /// <summary>
    /// One prop and the advent door it belongs to.
    /// </summary>
    public class SeasonalPropPick
    {
        public SeasonalProp Prop;
        public int Advent;
    }
}
