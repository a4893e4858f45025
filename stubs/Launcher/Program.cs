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
    /// <summary>Starts MainActivity as the launcher icon does, or as a tapped notification with its title and text.</summary>
    public static MainActivity Inicia(string title = null, string txt = null)
    {
        var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
        if (txt != null)
            intent.PutExtra("title", title).PutExtra("txt", txt);

        var actividad = new MainActivity { Intent = intent };
        Headless.Run(() => { actividad.PerformCreate(null); return 0; });

        // The user grants every permission asked for.
        if (actividad.RequestedPermissions is string[] pedidos)
        {
            lock (PackageManager.GrantedPermissions)
                PackageManager.GrantedPermissions.UnionWith(pedidos);
            Headless.Run(() =>
            {
                actividad.OnRequestPermissionsResult(actividad.PermissionsRequestCode, pedidos, pedidos.Select(_ => Permission.Granted).ToArray());
                return 0;
            });
        }
        return actividad;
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
