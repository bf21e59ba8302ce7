/*
 * Contract for adding, deleting and changing sampling-frequency entries, each given by a start
 * time, an end time and a frequency.
 */
namespace SYTAREX.UI.Application.Services
{
    public interface IEditSampleProgramFreqService
    {
        int[] AddSampleProgramFreq(int startTime, int lastTime, int frequency);
        int? DeleteSampleProgramFreq(int startTime, int lastTime, int frequency);

        int[] ChangeSampleProgramFreq(int currentStartTime, int currentEndTime, int currentFreq);
    }
}
