/*
 * Serializable inbox records: one message names an item and its quantity, and the container starts
 * with an empty list so a new inbox never holds a null list.
 */
using System;
using System.Collections.Generic;

namespace DefaultNamespace.ModernShop.Mail
{
    [Serializable]
    public class MailMessage
    {
        public string Item;
        public int Quantity;
        
        public MailMessage(string item, int quantity)
        {
            Item = item;
            Quantity = quantity;
        }
    }

    [Serializable]
    public class MailMessages
    {
        public List<MailMessage> Messages;

        public MailMessages()
        {
            Messages = new List<MailMessage>();
        }
    }
}
