/*
 * Defines the levels of the solid test rasters for white, red, green and blue. Each color has ten
 * entries, indexed 0 to 9, that rise from 0 to 1.0. White drives all three channels equally, and
 * each other color drives only its own channel. ColorLevel holds one such color and converts each
 * 0-1 channel value to a 0-4095 integer when it is set, so callers can use either form.
 */
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;

public class RasterColorTable{ 
    public List<ColorLevel> WhiteRasterTable { get; private set; }
    public List<ColorLevel> RedRasterTable { get; private set; } 
    public List<ColorLevel> GreenRasterTable { get; private set; } 
    public List<ColorLevel> BlueRasterTable { get; private set; }
   
    /// <summary>
    /// All four tables use the same ten level values, so index n means the same intensity in every
    /// color.
    /// </summary>
    public RasterColorTable() 
    {
        //白：0-9
        WhiteRasterTable = new List<ColorLevel> { 
                new ColorLevel(0, 0, 0),//0 
                new ColorLevel(0.368, 0.368, 0.368),//1 
                new ColorLevel(0.505, 0.505, 0.505),//2 
                new ColorLevel(0.607, 0.607, 0.607),//3 
                new ColorLevel(0.692, 0.692, 0.692),//4 
                new ColorLevel(0.766, 0.766, 0.766),//5 
                new ColorLevel(0.832, 0.832, 0.832),//6 
                new ColorLevel(0.892, 0.892, 0.892),//7 
                new ColorLevel(0.948, 0.948, 0.948),//8 
                new ColorLevel(1.0, 1.0, 1.0)//9
            };

        // Only the red channel varies; its values match WhiteRasterTable row for row.
        RedRasterTable = new List<ColorLevel> { 
                new ColorLevel(0, 0, 0),//0 
                new ColorLevel(0.368, 0, 0),//1 
                new ColorLevel(0.505, 0, 0),//2 
                new ColorLevel(0.607, 0, 0),//3 
                new ColorLevel(0.692, 0, 0),//4 
                new ColorLevel(0.766, 0, 0),//5 
                new ColorLevel(0.832, 0, 0),//6 
                new ColorLevel(0.892, 0, 0),//7 
                new ColorLevel(0.948, 0, 0),//8 
                new ColorLevel(1.0, 0, 0)//9
            };

        GreenRasterTable = new List<ColorLevel> { 
                new ColorLevel(0, 0, 0),//0 
                new ColorLevel(0, 0.368, 0),//1 
                new ColorLevel(0, 0.505, 0),//2 
                new ColorLevel(0, 0.607, 0),//3 
                new ColorLevel(0, 0.692, 0),//4 
                new ColorLevel(0, 0.766, 0),//5 
                new ColorLevel(0, 0.832, 0),//6 
                new ColorLevel(0, 0.892, 0),//7 
                new ColorLevel(0, 0.948, 0),//8 
                new ColorLevel(0, 1.0, 0)//9
            };

        BlueRasterTable = new List<ColorLevel> { 
                new ColorLevel(0, 0, 0),//0 
                new ColorLevel(0, 0, 0.368),//1 
                new ColorLevel(0, 0, 0.505),//2 
                new ColorLevel(0, 0, 0.607),//3 
                new ColorLevel(0, 0, 0.692),//4 
                new ColorLevel(0, 0, 0.766),//5 
                new ColorLevel(0, 0, 0.832),//6 
                new ColorLevel(0, 0, 0.892),//7 
                new ColorLevel(0, 0, 0.948),//8 
                new ColorLevel(0, 0, 1.0)//9
            };
        }
    }
    public class ColorLevel
    {
        private double _red;
        private double _green;
        private double _blue;

        /// <summary>
        /// Channels are set through their private setters, so the ushort copies are filled at
        /// construction. Because nothing else sets them, the double and ushort forms stay in step.
        /// </summary>
        public ColorLevel(double red, double green, double blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public double Red
        {
            get => _red;
            private set
            {
                _red = value;
                RedUshort = ToUshort(value);
            }
        }

        public double Green
        {
            get => _green;
            private set
            {
                _green = value;
                GreenUshort = ToUshort(value);
            }
        }

        public double Blue
        {
            get => _blue;
            private set
            {
                _blue = value;
                BlueUshort = ToUshort(value);
            }
        }

        public ushort RedUshort { get; private set; }

        public ushort GreenUshort { get; private set; }

        public ushort BlueUshort { get; private set; }

        /// <summary>
        /// Scales to 12 bits and truncates: 0.368 * 4095 = 1506.96 gives 1506, and 1.0 gives 4095.
        /// The cast happens before the check, so a value such as 1.1 first gives 4504 and is then
        /// clamped to 4095.
        /// </summary>
        private ushort ToUshort(double doubleValue)
        {
            var ushortValue = (ushort)(doubleValue * 4095);
            if (ushortValue > 4095)
            {
                ushortValue = 4095;
            }
            return ushortValue;
        }
    }
