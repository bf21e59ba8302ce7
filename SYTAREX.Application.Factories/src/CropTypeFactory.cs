/*
 * Creates crop types. The async path asks the validation list for the next unused name starting
 * from the dictionary prefix and then fills the remaining fields through the synchronous
 * SetDefault. That synchronous SetDefault can also be called alone to reset a crop type while
 * keeping its name.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class CropTypeFactory
	{
		public DefaultsId DefaultId { get; set; }
		public async Task<CropType> CreateCropType(ValidationCropTypes validationList)
		{
			CropType cropType = new CropType();

			await SetDefault(cropType, validationList);

			return cropType;
		}
		public async Task SetDefault(CropType cropType, ValidationCropTypes validationList)
		{
			cropType.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.CropTypeAutoNameStart);

			SetDefault(cropType);
		}
		public void SetDefault(CropType cropType)
		{
			cropType.Description = string.Empty;
			cropType.AccessId = 0;
			cropType.Factor = 100D;

			cropType.MinimumFactor = 0D;
			// Factor starts at 100, inside the 0 to 1000 range set here.
			cropType.MaximumFactor = 1000D;
			cropType.OutsideDepthEnable = false;
			cropType.OutsideDepthDescription = string.Empty;
			cropType.OutsideDepthName = string.Empty;
		}
	}
}
