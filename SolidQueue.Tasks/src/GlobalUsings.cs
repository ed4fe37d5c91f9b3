// Several files in this project were written for the SDK's implicit usings, which this repository
// turns off (Directory.Build.props). These are the System namespaces those files rely on; the SDK set
// would also import System.Drawing and System.Windows.Forms (UseWindowsForms), whose names clash with
// WPF ones, so only these are imported.
global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
