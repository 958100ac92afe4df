using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Business.Extensions;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Cette classe contient des paramètres passés en arguments
    /// à la méthode GetBaseTraceEntityListFromDataBase. Elle permet
    /// de faire deux surcharges de cette méthode sans créer d'ambiguité
    /// au niveau de l'appel de la méthode rattachée à un delegue
    /// </summary>
    public class GetBaseTraceEntityListFromDataBaseArgs:BaseArgs
    {
        /// <summary>
        /// Carries no extra data; the distinct type alone lets the two method overloads be chosen
        /// without ambiguity.
        /// </summary>
        public GetBaseTraceEntityListFromDataBaseArgs():base(){}
    }
}
