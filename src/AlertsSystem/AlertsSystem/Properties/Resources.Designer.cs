namespace AlertsSystem.Properties {
    /// <summary>
    ///   Aðahic, tipi aþaðdaki olan derlenmiþ kaynak sýnýfý. ResGen
    ///   veya Visual Studio gibi bir araç kullanýlarak oluþturuldu.
    ///   'ResGen -str XXXX.resx' komutunu çalýþtýrarak veya VS projenizi oluþturarak
    ///   bu sýnýfý yeniden üretin.
    /// </summary>
    // Bu sýnýf StronglyTypedResourceBuilder
    // sýnýfý tarafýndan ResGen veya Visual Studio gibi bir araç kullanýlarak otomatik olarak üretilmiþtir.
    // Üye eklemek veya kaldýrmak için .ResX dosyanýzý düzenleyin, ardýndan /str seçeneðini kullanarak
    // ResGen'i yeniden çalýþtýrýn veya VS projenizi yeniden oluþturun.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Bu sýnýf tarafýndan kullanýlan önbelleðe alýnmýþ ResourceManager örneðini döndürür.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlertsSystem.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Bu geçerli iþ parçacýðý için CurrentUICulture özelliðini,
        ///   bu kaynak sýnýfý yoluyla gerçekleþtirilen tüm
        ///   kaynak aramalarýna geçersiz kýlar.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
