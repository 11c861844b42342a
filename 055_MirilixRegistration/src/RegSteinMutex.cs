/*
 * Serializes registration work across processes with a named mutex until the application exits. On
 * exit, Stop clears the continue flag, takes the mutex through a new instance and disables
 * releases. After that, later Acquire calls return false without waiting and Release does nothing.
 */
using System;
using System.Security.Permissions;
using System.Threading;
using Demeanor;
using Microsoft.Win32;

namespace Mirilix.Registration
{
  internal class RegSteinMutex
  {
    private static bool _continue = true;

    private static bool _releaseEnabled = true;

    private Mutex _mutex;

    static RegSteinMutex()
    {
      try
      {
        // If subscribing fails, the exception is swallowed and Stop does not run at exit.
        System.Windows.Forms.Application.ApplicationExit += OnApplicationExit;
      }

      catch (System.Exception)
      {
      }
    }

    internal RegSteinMutex()
    {
      _mutex = new Mutex(false, StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒗᒴᓎᓢᒣᓤᒯᒟᒮᒢᒪᒯᒙᒫᒖᒞᒢᒜᒛᒖᒝᓋᓎᒢᒖᒪᒭᒙᒜᒖᒜᒮᒢᒪᒜᒭᒯᒢᒙᒫᒫᒡᓦ"));
    }

    private static void OnApplicationExit(object sender, EventArgs e)
    {
      Stop();
    }

    private static void Stop()
    {
      RegSteinMutex instance = new RegSteinMutex();

      try
      {
        _continue = false;
        instance._mutex.WaitOne();
        _releaseEnabled = false;
      }

      finally
      {
        instance._mutex.ReleaseMutex();
      }
    }

    internal bool Acquire(int retries = 3)
    {
      if (_continue)
      {
        try
        {
          _mutex.WaitOne();
        }

        catch (AbandonedMutexException)
        {
          // An abandoned wait still grants ownership, so it is released before retrying; with no
          // retries left, ownership is kept.
          if (retries > 0)
          {
            _mutex.ReleaseMutex();
            Acquire(retries - 1);
          }
        }
      }

      return _continue;
    }

    internal void Release()
    {
      if (_releaseEnabled)
      {
        _mutex.ReleaseMutex();
      }
    }
  }
}
