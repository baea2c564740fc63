/*
 * Keeps the player's mail inbox of item messages, stored under one key in the data service and
 * loaded once in the constructor. PutMessage splits large quantities into stack-sized messages
 * before appending and saving. RemoveMessage deletes by list position and saves, and CountMessages
 * reports the count even when data is missing.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Things;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.ModernShop.Mail
{
    public class MailManager
    {
        private const string SAVE_KEY = "mail.messages.data";

        private readonly IDataService _dataService;
        private readonly Items _items;

        private MailMessages _data;

        public MailManager(IDataService dataService, Items items)
        {
            _dataService = dataService;
            _items = items;
            Load();
        }

        public void PutMessage(MailMessage message)
        {
            var messages = GetStackMessages(message);
            _data.Messages.AddRange(messages);
            Save();
        }

        /// <summary>
        /// Splits by the item's stack size: with stack size 20 and quantity 45, it yields 20, 20
        /// and 5. Quantities at or below the stack size, including zero, come back as the original
        /// message.
        /// </summary>
        private List<MailMessage> GetStackMessages(MailMessage message)
        {
            var rezult = new List<MailMessage>();
            var stackSize = _items.Get(message.Item).StackSize;
            if (message.Quantity <= stackSize)
            {
                rezult.Add(message);
                return rezult;
            }
            var countFullStacks = message.Quantity / stackSize;
            var delta = message.Quantity % stackSize;
            for (var i = 0; i < countFullStacks; i++)
            {
                rezult.Add(new MailMessage(message.Item, stackSize));
            }
            if (delta != 0)
            {
                rezult.Add(new MailMessage(message.Item, delta));
            }
            return rezult;
        }

        /// <summary>
        /// Returns the stored list itself, so its positions are the indexes RemoveMessage expects.
        /// </summary>
        public List<MailMessage> GetMessages()
        {
            return _data.Messages;
        }

        public void RemoveMessage(int index)
        {
            if (index < 0 || index >= _data.Messages.Count)
            {
                return;
            }
            _data.Messages.RemoveAt(index);
            Save();
        }

        public int CountMessages()
        {
            return _data == null || _data.Messages == null ? 0 : _data.Messages.Count;
        }

        /// <summary>
        /// Starts from an empty inbox and replaces it only when the key exists.
        /// </summary>
        private void Load()
        {
            _data = new MailMessages();
            if (_dataService.Has(SAVE_KEY))
            {
                _data = _dataService.GetObject<MailMessages>(SAVE_KEY);
            }
        }

        private void Save()
        {
            if (_data == null)
            {
                return;
            }
            _dataService.SetObject(SAVE_KEY, _data);
        }
    }
}
