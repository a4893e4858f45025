// Stand-in for what Android does when the app icon (or a notification) is tapped: start MainActivity
// with its intent, answer its permission request as granted, then show what the screen shows.
// Usage: Launcher [--notificacion "<title>" "<txt>"]
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using cylaza.Droid;
using HeadlessForms;

Lanzador.Inicia(args.Length == 3 && args[0] == "--notificacion" ? args[1] : null, args.Length == 3 ? args[2] : null);
Lanzador.Asentado();

var pagina = Headless.VisiblePage;
Console.WriteLine($"[PAGE] {pagina?.GetType().FullName} \"{pagina?.Title}\"");
foreach (var dialogo in Headless.Shown.Concat(Acr.UserDialogs.UserDialogs.Shown).ToList())
    Console.WriteLine("[DIALOG] " + dialogo);

public static class Lanzador
{
    /// <summary>
    /// Starts MainActivity as the launcher icon does, or as a tapped notification with its title and text;
    /// the user answers its permission request (grants it unless <paramref name="concede"/> is false).
    /// </summary>
    public static MainActivity Inicia(string title = null, string txt = null, bool concede = true)
    {
        var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
        if (txt != null)
            intent.PutExtra("title", title).PutExtra("txt", txt);

        var actividad = new MainActivity { Intent = intent };
        Headless.Run(() => { actividad.PerformCreate(null); return 0; });
        Responde(actividad, concede);
        return actividad;
    }

    /// <summary>The user's answer to the activity's waiting permission request: all granted, or all refused.</summary>
    public static void Responde(Android.App.Activity actividad, bool concede)
    {
        var pedidos = Headless.Run(() => actividad.RequestedPermissions);
        if (pedidos == null)
            return;
        lock (PackageManager.GrantedPermissions)
        {
            if (concede) PackageManager.GrantedPermissions.UnionWith(pedidos);
            else PackageManager.GrantedPermissions.ExceptWith(pedidos);
        }
        Headless.Run(() =>
        {
            actividad.RequestedPermissions = null;
            actividad.OnRequestPermissionsResult(actividad.PermissionsRequestCode, pedidos, pedidos.Select(_ => concede ? Permission.Granted : Permission.Denied).ToArray());
            return 0;
        });
    }

    /// <summary>Waits until the same page and dialogs stay for two seconds (at most thirty).</summary>
    public static void Asentado()
    {
        string Estado() => Headless.Run(() => $"{Headless.VisiblePage?.GetType()}|{Headless.VisiblePage?.Title}|{Headless.Shown.Count}|{Acr.UserDialogs.UserDialogs.Shown.Count}");
        var fin = DateTime.UtcNow.AddSeconds(30);
        for (int quietas = 0; quietas < 4 && DateTime.UtcNow < fin;)
        {
            var antes = Estado();
            Thread.Sleep(500);
            quietas = Estado() == antes ? quietas + 1 : 0;
        }
    }
}
