/*
 * Forwards each call unchanged to UiLanguageSettingsRepository, so validation, the default
 * fallback and the exception on unsupported languages all come from there.
 */
namespace sytaRex.Infrastructure;

public sealed class UiLanguageSettingsService
{
    private readonly UiLanguageSettingsRepository _repository;

    public UiLanguageSettingsService(UiLanguageSettingsRepository repository)
    {
        _repository = repository;
    }

    public void Initialize(string language)
    {
        _repository.Initialize(language);
    }

    public string Get() =>
        _repository.Get();

    public void Set(string language)
    {
        _repository.Set(language);
    }
}
