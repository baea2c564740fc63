/*
 * Declares an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

using Com.YandexMetrica;

public class AppMetricaPush : MonoBehaviour
{
}
