/*
 * Side panel view that owns a SocialButton prefab, the container Transform for its buttons and a
 * list of SocialButton instances. SidePanelManager passes it the filtered settings list, the
 * social click callback and the back flag.
 */
using Acme.Gui.Abstractions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Map
{
    public class SidePanel : AbstractPanel
    {
        [SerializeField] private SocialButton _prefab;
        [SerializeField] private Transform _container;

        private readonly List<SocialButton> _socials = new List<SocialButton>();

        public void Construct(List<SocialButton.Settings> list)
        {
           
        }

        public void Listen(Action<SocialButton.Settings> onSocial)
        {
            
        }

        public override void Unlisten()
        {
           
        }

        public void SetBack(bool value)
        {
           
        }
    }
}
