/*
 * Base for command extensions. Setup parses the config object's string form as JSON into T and
 * keeps the match. Init and CleanUp are empty hooks where subclasses attach and detach their
 * listeners, so Setup must run before Init. The non-generic form uses DefaultExtensionConfigVO as
 * its config.
 */
using Newtonsoft.Json;

namespace RalveZa
{
    public class PlayerCommandExtension<T> : IPlayerCommandExtension
    {
        protected T config;
        protected MatchModel match;

        public void Setup(object configData, MatchModel matchModel)
        {
            this.config = JsonConvert.DeserializeObject<T>(configData.ToString());
            this.match = matchModel;
        }

        public virtual void Init()
        {
            
        }

        public virtual void CleanUp()
        {
            
        }
    }
    
    public class PlayerCommandExtension : PlayerCommandExtension<DefaultExtensionConfigVO>
    {
        
    }

    public class DefaultExtensionConfigVO
    {
        public bool active;
    }
}
