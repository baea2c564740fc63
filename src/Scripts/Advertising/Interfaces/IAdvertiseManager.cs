/*
 * Wraps one ad controller, built in the constructor as an AdSDKController that receives the
 * autopreload value.
 */
using Advertising.Controllers;
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons;
using UnityEngine;

namespace Advertising
{
    public class AdvertiseManager
    {
        public readonly IAdvertiseController Controller;
      
        public AdvertiseManager(int autopreload = 0, string key = "YOUR_ADVERTISE_KEY")
        {
            Controller = new AdSDKController(autopreload);
        }
    }
}
