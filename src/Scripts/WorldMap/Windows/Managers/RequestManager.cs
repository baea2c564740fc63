/*
 * Runs the pop-up that lists what an island requires. Open stores the requirement list, the island
 * model and the requirement behind the OK button, and sets the localized description and island
 * picture. Show rebuilds one cell per requirement with the item's icon, localized name and count.
 * OK opens crafting for the requirement's uid when it is a construction; for other requirements it
 * only logs an error.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class RequestManager : AbstractWindowManager, IOpen<IslandCheckConditions.DataForRequirementWindow>, IPopUp
    {
        private readonly IslandConditionsView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly IslandPrefabs _islands;
        private readonly Items _items;
        private readonly HudControlsManager _hudControlsManager;
        private IslandRequiredModel _requirements;
        private IslandModel _model;
        private IslandRequiredModel.Requirement _need;

        public RequestManager(IslandConditionsView view, OnBack onBack, LocalizationManager localizationManager, IslandPrefabs islands, Items items, HudControlsManager hudControlsManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _islands = islands;
            _items = items;
            _hudControlsManager = hudControlsManager;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }

        public override void Show()
        {
            // Open must run before Show, since CreateRequestCells reads the requirements stored
            // there.
            base.Show();
            // Old cells are cleared first, so reopening does not stack a second set of rows.
            _view.ClearCells();
            CreateRequestCells();
        }

        public void Open(IslandCheckConditions.DataForRequirementWindow value)
        {
            _requirements = value.Requirements;
            _model = value.Model;
            _need = value.Need;

            _view.SetTextDescription(_localizationManager.Get("Islands", _model.GetDescription(), false));
            _view.SetIcon(_islands.GetPicture(_model.IslandType));
        }

        private void OnOk()
        {
            var uid = _need.Uid;

            if (_need.Constructions)
            {
                _hudControlsManager.CraftOpen(uid);
            }
            else
            {
                Debug.LogErrorFormat("[{0}]\n Item requirement not yet implemented!", this.GetType());
            }
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        private void CreateRequestCells()
        {
            foreach (var requirement in _requirements.Requirements)
            {
                // Each requirement's uid must match an item in _items.List, whose first match
                // supplies the icon; the uid is also the localization table for the name.
                _view.CreateCell(
                    _items.List.Find(i => requirement.Uid == i.Uid.Uid).Icon,
                    _localizationManager.Get(requirement.Uid, "Name", false),
                    requirement.Count
                );
            }
        }
    }
}
