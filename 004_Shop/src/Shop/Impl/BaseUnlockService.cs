using System;
using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Базовая версия сервиса, которую используют все остальные
    /// Реализует простейшие проверки сервиса
    /// </summary>
    public abstract class BaseUnlockService : IUnlockService
    {
        private readonly IUserProfileModel _userProfileModel;
        
        protected IUserProfileModel UserProfileModel => _userProfileModel;

        protected BaseUnlockService(IUserProfileModel userProfileModel)
        {
            _userProfileModel = userProfileModel;
        }

        /// <summary>
        /// Метод для разблокировки итема
        /// </summary>
        public abstract bool Unlock(IGood item, bool isForce, Action<bool> callback);

        /// <summary>
        /// Запись в инвентарь и сохранение инвентаря
        /// </summary>
        protected void UnlockInternal(IGood item)
        {
            // Subclasses decide the conversion. The resulting InventoryId is the key for the
            // duplicate check below.
            IInventoryItem inventoryItem = ConvertGoodToInventory(item);
            
            // Если итему уже был сохранен статус разблокировки, то записывать его в профиль не нужно
            if (_userProfileModel.HasItem(inventoryItem))
            {
                return;
            }
            
            // The item is added before Save so the saved profile contains it. Repeated unlocks
            // return above and never save again.
            _userProfileModel.AddItem(inventoryItem);
            _userProfileModel.Save();
        }

        /// <summary>
        /// Разбираем интерфейс IGood в IInventoryItem для записи в inventory
        /// </summary>
        protected abstract IInventoryItem ConvertGoodToInventory(IGood item);
    }
}
