/*
 * Hosted service whose start and stop do no work and complete at once; the injected project
 * configuration is accepted but not kept.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System;
using Dalvovia.RalreRa.Configuration.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Dalvovia.RalreRa.Configuration
{
  public class PostStartup : IHostedService
  {
    public PostStartup(IProjectConfiguration projectDb)
    {
    }

    public async Task StartAsync(CancellationToken cancellationToken)    
    {
      await Task.CompletedTask.ConfigureAwait(false);
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
      await Task.CompletedTask.ConfigureAwait(false);
    }
  }
}
