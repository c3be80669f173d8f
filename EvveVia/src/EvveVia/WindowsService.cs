/*
 * Restarts a named Windows service synchronously: validates the name, stops the service unless it
 * is already stopped or stopping, waits for Stopped, then starts it and waits for Running,
 * wrapping any failure in a general Exception.
 */
using System;
using System.ServiceProcess;

namespace EvveVia
{
    public class WindowsService
    {
        public static void RestartService(string serviceName)
        {
            // This check sits outside the try, so its ArgumentException reaches the caller
            // unwrapped.
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                throw new ArgumentException("RestartService - 서비스 이름이 Null이거나 공백입니다.");
            }

            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    // Every state but Stopped and StopPending (running, paused, pending) is
                    // stopped first, so the wait for Stopped below can end.
                    if (!service.Status.Equals(ServiceControllerStatus.Stopped) &&
                        !service.Status.Equals(ServiceControllerStatus.StopPending))
                    {
                        service.Stop();
                    }

                    // WaitForStatus with no timeout blocks until the state is reached, so a
                    // service that never stops or never starts keeps the caller waiting.
                    service.WaitForStatus(ServiceControllerStatus.Stopped);
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("RestartService - 예외 오류가 발생하였습니다.", ex);
            }
        }
    }
}
