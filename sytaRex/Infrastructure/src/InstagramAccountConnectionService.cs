/*
 * Asks the browser bridge for the Instagram account currently open and saves it through the
 * repository, returning the stored account.
 */
namespace sytaRex.Infrastructure;

using sytaRex.Application;
using sytaRex.Core;

public sealed class InstagramAccountConnectionService
{
    private InstagramAccountRepository _repository;

    private IBrowserBridge _browserBridge;

    public InstagramAccountConnectionService(InstagramAccountRepository repository, IBrowserBridge browserBridge)
    {
        _repository = repository;
        _browserBridge = browserBridge;
    }

    public async Task<InstagramAccount> DetectAndAddCurrentAccountAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        DetectedInstagramAccount detected = await _browserBridge.DetectCurrentAccountAsync(cancellationToken);
        // Unlike the auto-sync worker, this upserts without comparing against the active account
        // or rejecting a blank username or pk.
        return _repository.UpsertDetected(detected.Username, detected.InstagramPk);
    }
}
