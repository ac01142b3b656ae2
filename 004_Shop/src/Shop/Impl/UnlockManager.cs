using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Profile;
using Shop;

namespace Shop.Impl
{
    public class UnlockManager : IUnlockManager
    {
        private IUserProfileModel _profileModel;
        private List<IUnlockService> _unlockService;

        /// <summary>
        /// The services are asked in list order.
        /// </summary>
        public UnlockManager(IUserProfileModel profileModel, List<IUnlockService> unlockService)
        {
            _profileModel = profileModel;
            _unlockService = unlockService;
        }

        /// <summary>
        /// Проверяем, доступно ли использование итема
        /// </summary>
        public bool IsLocked(IGood item)
        {
            // Делегируем проверку наличия итема в инвентаре профилю
            return !_profileModel.HasItem(item);
        }

        /// <summary>
        /// Запрашиваем разблокировку предмета
        /// </summary>
        public bool Unlock(IGood item, bool isForce, Action<bool> callback)
        {
            // Раскидываем сервисы по цепочке, пока не кончится, либо пока один из них не триггернет true
            for (int i = 0; i < _unlockService.Count; i++)
            {
                // The first service returning true owns the request and its callback, and later
                // services are not tried. If none accept, the result is false and the callback is
                // never called.
                if (_unlockService[i].Unlock(item, isForce, callback))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
