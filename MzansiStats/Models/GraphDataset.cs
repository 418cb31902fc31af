using System;

namespace MzansiStats.Models
{
    /// <summary>
    /// One chart point: the chart's series bind Date on the x axis and Value on the y axis.
    /// </summary>
    public class GraphDataset
    {
        public DateTime Date { get; set; }
        public float Value { get; set; }
    }
}
