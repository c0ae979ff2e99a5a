/*
 * Holds one numbered, serializable road-construction variant as a list of layers and finds two
 * special layers in it. The catalog-layer lookup counts back from the list end by an offset chosen
 * by the IsAdditionalLayer flag, while the additional-layer lookup checks each layer's own
 * isAdditional field, so the two are not tied together.
 */
using System;
using System.Collections.Generic;

namespace RoadApp
{
    /// <summary>
    /// Описывает вариант дорожной конструкции
    /// </summary>
    [Serializable]
    public class CalculationConstruction
    {
        private int num;
        public int Num
        {
            get { return num; }
            set { num = value; }
        }
        private List<CalculationLayer> layers;
        public List<CalculationLayer> Layers
        {
            get { return layers; }
            set { layers = value; }
        }
        public int Id;

        public CalculationLayer lastCatalogLayer //последний слой с каталога
        {
            // The index is Count-2, or Count-3 when IsAdditionalLayer is set: with five layers
            // that gives index 3 or 2. With fewer than two, or three, layers the indexer throws
            // ArgumentOutOfRangeException.
            get
            {
                int n;
                if (IsAdditionalLayer == false)
                {
                    n = Layers.Count - 2;
                }
                else
                {
                    n = Layers.Count - 3;
                }
                return (Layers[n]);
            }
        }
        public CalculationLayer additionalLayer //дополнительный слой для концерованного слоя
        {
            // Returns the first layer marked isAdditional, or null when none is marked.
            get
            {
                foreach (CalculationLayer L in Layers)
                {
                    if (L.isAdditional) return L;
                }
                return null;
            }
        }
        private bool isAdditionalLayer = false;
        public bool IsAdditionalLayer
        {
            get { return isAdditionalLayer; }
            set { isAdditionalLayer = value; }
        }


        public CalculationConstruction()
        {
            // Starts empty, so Layers is not null right after construction, but lastCatalogLayer
            // throws until layers are added.
            layers = new List<CalculationLayer>();
            isAdditionalLayer = false;
        }
    }
}
