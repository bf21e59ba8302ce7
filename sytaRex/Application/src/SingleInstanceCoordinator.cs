namespace sytaRex.Application;

/// <summary>Como esta invocação foi iniciada.</summary>
/// <param name="ExitIfRunning">Relançamento de substituição (<c>--wait-for-pid</c>): sai sem ativar a instância existente.</param>
public sealed record SingleInstanceLaunch(bool ExitIfRunning);

/// <summary>Mantém uma instância primária por usuário e sinaliza ativação para invocações subsequentes.</summary>
public sealed class SingleInstanceCoordinator : IDisposable
{
    private readonly Mutex _mutex;
    private readonly EventWaitHandle _activationEvent;
    private readonly CancellationTokenSource _cancellation = new();
    private Task? _listener;
    private bool _disposed;

    /// <summary>Cria o coordenador a partir de um identificador estável do aplicativo.</summary>
    /// <param name="applicationId">Identificador sem caminhos de arquivo; caracteres inválidos no SO são normalizados.</param>
    public SingleInstanceCoordinator(string applicationId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(applicationId);
        // Every character other than a letter, digit, '-' or '.' becomes '_', so "my app/x"
        // becomes "my_app_x".
        var normalized = string.Concat(applicationId.Select(static character =>
            char.IsLetterOrDigit(character) || character is '-' or '.' ? character : '_'));

        // The Local\ prefix scopes the name to the user session. Only the process that creates the
        // mutex owns it, and ownership stays with this thread.
        _mutex = new Mutex(true, $@"Local\{normalized}.Mutex", out var createdNew);
        IsPrimary = createdNew;
        // With AutoReset, several Set calls made before the listener waits collapse into one
        // activation.
        _activationEvent = new EventWaitHandle(false, EventResetMode.AutoReset, $@"Local\{normalized}.Activate");
    }

    /// <summary>Indica se esta invocação adquiriu o controle da execução principal.</summary>
    public bool IsPrimary { get; }

    /// <summary>Lê os argumentos de inicialização do aplicativo.</summary>
    public static SingleInstanceLaunch Parse(string[] args) => new(args.Contains("--wait-for-pid"));

    /// <summary>Retorna o coordenador da instância primária; numa invocação secundária sinaliza a primária e retorna <see langword="null"/>.</summary>
    public static SingleInstanceCoordinator? Forward(SingleInstanceLaunch launch)
    {
        var coordinator = new SingleInstanceCoordinator("sytaRex");
        if (coordinator.IsPrimary)
        {
            return coordinator;
        }

        if (!launch.ExitIfRunning)
        {
            coordinator.RequestActivation();
        }

        coordinator.Dispose();
        return null;
    }

    /// <summary>Inicia a escuta não bloqueante de ativações da instância primária.</summary>
    /// <param name="activationRequested">Callback chamado por ativação externa.</param>
    /// <exception cref="ObjectDisposedException">O coordenador já foi descartado.</exception>
    /// <exception cref="InvalidOperationException">Processo secundário ou escuta já iniciada.</exception>
    public void StartListening(Action activationRequested)
    {
        ArgumentNullException.ThrowIfNull(activationRequested);
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (!IsPrimary)
        {
            throw new InvalidOperationException("Somente a instância primária pode aguardar ativação.");
        }

        if (_listener is not null)
        {
            throw new InvalidOperationException("A escuta de ativação já foi iniciada.");
        }

        _listener = Task.Run(() =>
        {
            var handles = new WaitHandle[] { _activationEvent, _cancellation.Token.WaitHandle };
            // Index 0 is activation and index 1 is cancellation. When both are signalled, WaitAny
            // returns 0, which is why cancellation is checked again inside the loop.
            while (WaitHandle.WaitAny(handles) == 0)
            {
                if (_cancellation.IsCancellationRequested)
                {
                    break;
                }

                // The callback runs on a thread-pool thread, not the caller's.
                activationRequested();
            }
        });
    }

    /// <summary>Sinaliza a ativação para o processo primário.</summary>
    /// <exception cref="ObjectDisposedException">O coordenador já foi descartado.</exception>
    public void RequestActivation()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        _activationEvent.Set();
    }

    /// <summary>Cancela a escuta e libera o evento e o mutex, sendo idempotente.</summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        // Cancel and wait for the listener before disposing the handles it is waiting on.
        _cancellation.Cancel();
        try
        {
            _listener?.Wait(TimeSpan.FromSeconds(1));
        }
        catch (AggregateException)
        {
        }

        _activationEvent.Dispose();
        _cancellation.Dispose();
        // Releasing a mutex this process never acquired would throw, and ReleaseMutex must run on
        // the thread that constructed the coordinator.
        if (IsPrimary)
        {
            _mutex.ReleaseMutex();
        }

        _mutex.Dispose();
    }
}
