/*
 * Photo preview window with share, save and close buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.PhotoMode.View;
using UnityEngine;

namespace Survival.PhotoMode
{
    public class TwoButtonManager : AbstractWindowManager, IOpen<TwoButtonManager.Data>
    {
        public class Data
        {
            public Sprite Sprite;
            public Action OnShare;
            public Func<bool> OnSave;
        }

        private readonly OnBack _onBack;
        private readonly TwoButtonView _view;

        private Sprite _sprite;
        private Action _onShare;
        /// <summary>
        /// Set by Open; Listen reads these three fields, so they stay null until Open has run.
        /// </summary>
        private Func<bool> _onSave;

        public TwoButtonManager(TwoButtonView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(_onShare, OnSave, OnClose);
            _view.SetImage(_sprite);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// The "saved" hint appears only when the save callback reports success.
        /// </summary>
        private void OnSave()
        {
            var isSave = _onSave.Invoke();
            if (isSave)
            {
                _view.ShowHint();
            }
        }

		public void Open(Data value)
        {
            _sprite = value.Sprite;
            _onShare = value.OnShare;
            _onSave = value.OnSave;
        }
    }
}
