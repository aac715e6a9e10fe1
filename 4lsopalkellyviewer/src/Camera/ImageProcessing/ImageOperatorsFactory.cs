/*
 * Maps filter display names to shared ISpatialOperator instances through one lazily created
 * factory. Callers list the names with EnumerateKeys, fetch the operator for a chosen name with
 * GetFlyweight, then call ProcessImage on it.
 */
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using System.Collections.Generic;
using System.Linq;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    class ImageOperatorsFactory
    {
        /// <summary>
        /// Each entry holds its own operator instance, even where the same operator type appears
        /// under several names. "None" maps to null, so a lookup with a valid key can still return
        /// null.
        /// </summary>
        private Dictionary<string, ISpatialOperator> flyweights = new Dictionary<string, ISpatialOperator>
        {
            { "None", null },
            { "Red Line Filter", new OddLineOperator() },
            { "Mono Line Filter", new EvenLineOperator() },
            { "Green Line Filter", new OddLineOperator() },
            { "Blue Line Filter", new EvenLineOperator() },
            { "Top1 Line Filter", new OddLineOperator() },
            { "Top2 Line Filter", new EvenLineOperator() },
            { "Bottom1 Line Filter", new OddLineOperator() },
            { "Bottom2 Line Filter", new EvenLineOperator() },
            { "Odd Column Filter", new OddColumnOperator() },
            { "Even Column Filter", new EvenColumnOperator() },
            { "Flip Horizontally", new FlipHorizontalOperator() },
            { "Flip Vertically", new FlipVerticalOperator() }            
        };

        private static ImageOperatorsFactory instance;
        private ImageOperatorsFactory()
        {
        }

        public static ImageOperatorsFactory Singleton
        {
            get
            {
                if (instance == null)
                {
                    instance = new ImageOperatorsFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// A null key returns null. An unknown key throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        public ISpatialOperator GetFlyweight(string key)
        {
            if (key == null)
            {
                return null;
            }

            return flyweights[key];
        }

        public string[] EnumerateKeys()
        {
            return flyweights.Keys.ToArray();
        }
    }
}
