/*
 * Pass-through service that forwards Get and Set of the update-module selection to the repository
 * unchanged.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

public sealed class UpdateModuleSettingsService
{
    private readonly UpdateModuleSettingsRepository repository;
    public UpdateModuleSettingsService(UpdateModuleSettingsRepository repository) { this.repository = repository; }
    public UpdateModules Get() => repository.Get();
    public void Set(UpdateModules modules) => repository.Set(modules);
}
