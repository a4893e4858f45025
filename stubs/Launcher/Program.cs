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

var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
if (args.Length == 3 && args[0] == "--notificacion")
    intent.PutExtra("title", args[1]).PutExtra("txt", args[2]);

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

// Settled: the same page and dialogs for two seconds (at most thirty).
string Estado() => Headless.Run(() => $"{Headless.VisiblePage?.GetType()}|{Headless.VisiblePage?.Title}|{Headless.Shown.Count}|{Acr.UserDialogs.UserDialogs.Shown.Count}");
var fin = DateTime.UtcNow.AddSeconds(30);
for (int quietas = 0; quietas < 4 && DateTime.UtcNow < fin;)
{
    var antes = Estado();
    Thread.Sleep(500);
    quietas = Estado() == antes ? quietas + 1 : 0;
}

var pagina = Headless.VisiblePage;
Console.WriteLine($"[PAGE] {pagina?.GetType().FullName} \"{pagina?.Title}\"");
foreach (var dialogo in Headless.Shown.Concat(Acr.UserDialogs.UserDialogs.Shown).ToList())
    Console.WriteLine("[DIALOG] " + dialogo);
