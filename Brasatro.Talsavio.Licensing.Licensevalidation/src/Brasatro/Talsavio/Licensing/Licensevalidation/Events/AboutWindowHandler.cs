/*
 * Signature for About-window events: a sender plus plain EventArgs.
 */
using System;

namespace Brasatro.Talsavio.Licensing.Licensevalidation.Events
{
    public delegate void AboutWindowHandler(object sender, EventArgs e);
}
