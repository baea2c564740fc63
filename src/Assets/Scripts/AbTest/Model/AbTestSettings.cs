/*
 * Inspector-edited asset describing one A/B test: whether it runs, its type and name, and the
 * weighted groups AbTestManager picks from.
 */
#region using directives

using UnityEngine;

#endregion

namespace Acme.AbTest.Model
{
    [CreateAssetMenu(menuName = "AbTest/Settings", fileName = "AbTestSettings")]
    public class AbTestSetting : ScriptableObject
    {
        [Tooltip("Активен ли АБ тест"), SerializeField]
        private bool _isActive;

        [Tooltip("Тип теста"), SerializeField] private TestType _testType;


        [Tooltip("Имя теста"), SerializeField] private string _testName;

        [Tooltip("Группы для АБ теста"), SerializeField]
        private Group[] _groups;

        public bool IsActive => _isActive;
        public Group[] Groups => _groups;
        public TestType TypeTest => _testType;
        public string TestName => _testName;
    }

    [System.Serializable]
    public class Group
    {
        /// <summary>
        /// Relative weight of this group in the random draw; Range only limits the inspector field,
        /// and the weights need not add up to 100.
        /// </summary>
        [Range(1, 100)] public int Percent;
    }
}
