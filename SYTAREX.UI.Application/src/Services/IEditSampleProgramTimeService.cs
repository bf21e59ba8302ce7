/*
 * Contract for adding, deleting and changing single sample times, passed and returned as nullable
 * ints.
 */
namespace SYTAREX.UI.Application.Services
{
    public interface IEditSampleProgramTimeService
    {
        int? AddSampleProgramTime(int? sampleTime);

        int? DeleteSampleProgramTime(int sampleTime);

        int? ChangeSampleProgramTime(int? currentSampleTime, int? newSampleTime);
    }
}
