/*
 * Attributes that tag node classes with an id, an editor category and obsolete or hidden flags.
 * Each concrete subclass fixes its own category name and a hex color string, and leaves the id and
 * both flags to the caller.
 */
using UnityEngine;
using System;

namespace RalveZa.Spark.Data {

    public abstract class SparkNodeAttribute : Attribute, ICategorizedNamedAttribute {

        public SparkNodeAttribute( string id, string category, string editorColor, bool isObsolete, bool hideInEditor ) {
            this.id = id;
            this.category = category;
            this.editorColor = Color.white;
            this.isObsolete = isObsolete;
            this.hideInEditor = hideInEditor;
        }

        //INamedAttribute interface
        public string id { get; private set; }

        //ICategorizedAttribute interface
        public string category { get; private set; }

        public Color editorColor { get; private set; }
        public bool isObsolete { get; private set; }
        public bool hideInEditor { get; private set; }
    }

    public class FormulaNodeAttribute : SparkNodeAttribute {

        /// <summary>
        /// Both flags default to false, so [FormulaNode("x")] gives a visible, current node in the
        /// "Formulas" category.
        /// </summary>
        public FormulaNodeAttribute( string id, bool isObsolete = false, bool hideInEditor = false ) : base( id, "Formulas", "#00FFFF", isObsolete, hideInEditor ) {
        }
    }

    public class IntelNodeAttribute : SparkNodeAttribute {

        public IntelNodeAttribute( string id, bool isObsolete = false, bool hideInEditor = false ) : base( id, "Intel", "#CCFF99", isObsolete, hideInEditor ) {
        }
    }

    public class LogicNodeAttribute : SparkNodeAttribute {

        public LogicNodeAttribute( string id, bool isObsolete = false, bool hideInEditor = false ) : base( id, "Logic", "#CC99FF", isObsolete, hideInEditor ) {
        }
    }

    public class PropertyNodeAttribute : SparkNodeAttribute {

        public PropertyNodeAttribute( string id, bool isObsolete = false, bool hideInEditor = false ) : base( id, "Property", "#E1D1C1", isObsolete, hideInEditor ) {
        }
    }

    public class StrategyNodeAttribute : SparkNodeAttribute {

        /// <summary>
        /// Kept as a public constant so the category name can be referred to outside the attribute.
        /// </summary>
        public const string STRATEGY_CATEGORY_NAME = "Strategy";

        public StrategyNodeAttribute( string id, bool isObsolete = false, bool hideInEditor = false ) : base( id, STRATEGY_CATEGORY_NAME, "#FAE68E", isObsolete, hideInEditor ) {
        }
    }
}
