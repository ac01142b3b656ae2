using System.Collections.Generic;
using Dratenex.CrossPromo.Data;

namespace Core.Utils
{
    /// <summary>
    /// Reaches the user's services from code that is not handed them; the game sets them at start.
    /// </summary>
    public class UserController
    {
        public static UserController Instance { get; } = new UserController();

        public ICrossPromoManager CrossPromoManager { get; set; }
    }

    /// <summary>
    /// The cross-promo manager as the framework sees it: the promo data the game has loaded.
    /// </summary>
    public interface ICrossPromoManager
    {
        IEnumerable<CrossPromoData> CrossPromoList { get; }
    }
}
