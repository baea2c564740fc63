/*
 * Builds a characteristic from its data. When NotRange is set it makes a plain CharacteristicValue
 * from Uid and Value and ignores the callback. Otherwise it makes a CharacteristicScale from the
 * whole data and the change callback.
 */
using System;
using Survival.Scales.Characteristics;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
public class CharacteristicFabric
{
	public ICharacteristic Create(CharacteristicData data, Action<string> OnChanged)
	{
		ICharacteristic characteristic;
		if (data.NotRange)
		{
			characteristic = new CharacteristicValue(data.Uid, data.Value);
		}
		else
		{
			characteristic = new CharacteristicScale(
				data,
				OnChanged
			);
		}

		return characteristic;
	}
}
}
