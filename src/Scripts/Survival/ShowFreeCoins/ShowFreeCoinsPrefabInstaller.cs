/*
 * ScriptableObject installer, created from the Survival/ShowFreeCoins asset menu, that binds the
 * serialized panel prefab through BindInterfaceWindow.
 */
using Installers;
using UnityEngine;

namespace Survival.ShowFreeCoins
{
    [CreateAssetMenu(menuName = "Survival/ShowFreeCoins", fileName = "ShowFreeCoinsPrefabsInstaller")]
    public class ShowFreeCoinsPrefabInstaller : BaseViewInstaller
    {
        [SerializeField] private ShowFreeCoinsPanel _freeCoinsPanel;

        public override void InstallBindings()
        {       
            this.BindInterfaceWindow(_freeCoinsPanel);
        }
    }
}
