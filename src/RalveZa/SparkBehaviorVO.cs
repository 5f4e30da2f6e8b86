using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace RalveZa
{
    /// <summary>
    /// How much an AI favours each kind of action: the weight an action node's name scales its
    /// actions by, 1 when the behavior does not name it.
    /// </summary>
    public class SparkBehaviorVO
    {
        public string id;

        private readonly Dictionary<string, float> weightMap = new Dictionary<string, float>();

        /// <summary>
        /// Reads the behavior from its data: "id", and a number per action node name.
        /// </summary>
        public void BuildWeightMap(JObject data)
        {
            foreach (JProperty property in data.Properties())
            {
                if (property.Name == "id")
                {
                    id = (string)property.Value;
                }
                else if (property.Value.Type == JTokenType.Float || property.Value.Type == JTokenType.Integer)
                {
                    weightMap[property.Name] = (float)property.Value;
                }
            }
        }

        public float GetWeight(string actionName)
        {
            float weight;
            return weightMap.TryGetValue(actionName, out weight) ? weight : 1f;
        }
    }
}
