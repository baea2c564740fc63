/*
 * Assigns the player to one weighted A/B test group and keeps that choice per app version through
 * the data service. The constructor runs Initialize, which does nothing while the test is
 * inactive. Otherwise it loads any stored index, draws a random one only if none was stored, and
 * writes it back. Group, GetGroupName and GetGroupData then read the cached index, where -1 means
 * no group.
 */
#region using directives

using System.Linq;
using Acme.AbTest.Model;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

#endregion

namespace Acme.AbTest
{
    public class AbTestManager
    {
        /// <summary>
        /// Stored under this prefix plus Application.version, so each new app version draws a fresh
        /// group.
        /// </summary>
        private const string _dataKey = "AbTest.Key";

        private readonly IDataService _dataService;

        private readonly AbTestSetting _setting;
        private readonly string[] _groupsName = {"GroupA", "GroupB", "GroupC", "GroupD", "GroupE", "GroupF", "GroupG"};

        /// <summary>
        /// Index into the settings' Groups; -1 until Initialize assigns one, and it stays -1 while
        /// the test is inactive.
        /// </summary>
        public int _group = -1;

        public AbTestManager(IDataService dataService, AbTestSetting setting)
        {
            _dataService = dataService;
            _setting = setting;
            Initialize();
        }

        public int Group => _group;

        public bool IsActive => _setting.IsActive;

        public TestType TestType => _setting.TypeTest;

        public string TestName => _setting.TestName;

        private void Initialize()
        {
            if (!IsActive)
            {
                return;
            }

            Load();
            _group = GetGroup();
            Save();
        }

        private void Save()
        {
            _dataService.SetInt(_dataKey + Application.version, Group);
        }

        private void Load()
        {
            // -1 comes back when nothing is saved yet, which GetGroup takes as the cue to roll.
            _group = _dataService.GetInt(_dataKey + Application.version, -1);
        }

        public string GetGroupName()
        {
            return Group != -1 ? _groupsName[Group] : string.Empty;
        }

        /// <summary>
        /// При активности АБ теста если - 
        /// 1. сохранения еще не было, то сохраняется рандомная
        /// 2. сохранения уже были, то сохраняетя то уже сохраненное
        /// </summary>
        /// <returns>Возвращает индекс группы  или -1 если теста нет</returns>
        private int GetGroup()
        {
            if (!IsActive)
            {
                return -1;
            }

            return _group == -1 ? GetRandomGroup(_setting.Groups) : _group;
        }

        /// <summary>
        /// Рандомим группе индекс
        /// </summary>
        /// <param name="groups"> Группа для рандомного выбор</param>
        private int GetRandomGroup(Group[] groups)
        {
            // Percents act as weights and need not total 100. Random.Range with int arguments
            // excludes the upper bound, so r runs from 1 to the weight total. Example: weights 30
            // and 70 give summ 101 and r in 1..100; r = 45 passes 30 at index 0, reaches 100 at
            // index 1, and returns 1.
            var summ = 1 + groups.Sum(group => group.Percent);
            var r = Random.Range(1, summ);

            summ = 0;
            for (var i = 0; i < groups.Length; i++)
            {
                summ += groups[i].Percent;
                if (summ >= r)
                {
                    return i;
                }
            }

            // Reached only when groups is empty.
            return -1;
        }

        public T GetGroupData<T>(T[] data)
        {
            // When inactive, the first element serves as the default.
            return !IsActive ? data[0] : data[Group];
        }
    }
}
